namespace Zentevo.IO
{
	/// <summary>
	/// Summary description for FileSortingMode.
	/// </summary>
	public enum FileSortingMode {
		/// <summary>
		/// NotSorted is zero, so a default value means no sorting.
		/// </summary>
		NotSorted,
		BySize,
		ByName,
		ByLastChange,
		ByAttributes
	}
}
