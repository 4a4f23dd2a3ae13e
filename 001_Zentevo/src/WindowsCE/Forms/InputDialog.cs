/*
 * Collects a caption, a label, the styles and the button texts, then shows an SmpInputForm
 * prefilled with an initial value. The entered text is copied into TextValue only when the form
 * does not return Cancel. Each ShowDialog call builds a new form from the current settings.
 */
using System.Windows.Forms;
using Zentevo.WindowsMobile.Forms;

namespace Zentevo.WindowsCE.Forms
{
	public class InputDialog
	{
		#region initializer/constructor/Dispose
		private readonly InputDialogStyles _dialogStyles;
		private readonly string _captionText;
		private readonly string _labelText;
		/// <summary>
		/// Set to the initial value on every show. After a Cancel it still holds that initial
		/// value.
		/// </summary>
		private string _textValue;

		private string _okayButtonText = "&OK";
		private string _cancelButtonText = "&Cancel";

		public InputDialog(string caption, string label, InputDialogStyles styles)
		{
			_captionText = caption;
			_labelText = label;
			_dialogStyles = styles;
		}
		#endregion


		#region public properties
		public string OkayButtonText
		{
			get { return _okayButtonText; }
			set { _okayButtonText = value; }
		}

		public string CancelButtonText
		{
			get { return _cancelButtonText; }
			set { _cancelButtonText = value; }
		}

		public string TextValue
		{
			get { return _textValue; }
		}
		#endregion


		#region ShowDialog
		public DialogResult ShowDialog(string initialTextValue)
		{
			return ShowDialogSmp(initialTextValue);
		}

		public DialogResult ShowDialog()
		{
			return ShowDialog(string.Empty);
		}
		#endregion


		#region Helpers SMP 2002
		private DialogResult ShowDialogSmp(string initialTextValue)
		{
			_textValue = initialTextValue;
			SmpInputForm dialog = new SmpInputForm(_captionText, _labelText, _okayButtonText, _cancelButtonText, _textValue, _dialogStyles);

			// Any result other than Cancel is reported as OK.
			if (dialog.ShowDialog() == DialogResult.Cancel) return DialogResult.Cancel;

			_textValue = dialog.TextValue;
			return DialogResult.OK;
		}
		#endregion
	}
}
