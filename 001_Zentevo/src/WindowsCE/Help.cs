/*
 * Locates help files under the Windows special folder and opens a topic in them. Link files
 * resolve under that folder's Help subfolder. OpenTopic asks the shell to start PegHelp.exe,
 * falling back to Process.Create, except on SmartPhone, where iexplore.exe is started with a file
 * URL.
 */
using System.IO;
using Zentevo.WindowsCE.IO;

namespace Zentevo.WindowsCE
{
	public class Help
  {
    public Help(string helpFile, string helpLinkFile)
    {
      _helpFile = helpFile;
      _helpLinkFile = helpLinkFile;
    }

    public static string HelpLinkDirectory
    {
      get { return Path.Combine(SpecialFolder.GetPath(SpecialFolderType.Windows), "Help"); }
    }

    public static bool HelpLinkDirectoryExists
    {
      get { return Directory.Exists(Help.HelpLinkDirectory); }
    }

    public string HelpFileName
    {
      get { return _helpFile; }
    }

    public string HelpLinkFileName
    {
      get { return _helpLinkFile; }
    }

    public string FullQualifiedHelpFileName
    {
      get { return Path.Combine(SpecialFolder.GetPath(SpecialFolderType.Windows), _helpFile); }
    }

    public string FullQualifiedHelpLinkFileName
    {
      get { return Path.Combine(Help.HelpLinkDirectory, _helpLinkFile); }
    }

    public void Open()
    {
      this.OpenTopic("Main_Contents");
    }

    public void OpenTopic(string topic)
    {
      // For example, file "app.htm" and topic "Main_Contents" give "app.htm#Main_Contents"; the
      // bare file name is passed, not the full path.
      string helpFileAndTopic = _helpFile + "#" + topic;

      if (Core.Platform != PlatformType.SmartPhone)
      {
				// Use shell to start pegHelp with file and given topic
				int result = Win32.Shell.OpenApplication("PegHelp.exe", helpFileAndTopic);

				// A result of 0 or -1 is taken as the shell not starting the viewer, so it is
				// started directly.
				if ((result == 0) ||
						(result == -1)) // Out of memory
				{
					Process.Create("PegHelp.exe", helpFileAndTopic);
				}
      }
      else
      {
        string smartPhoneHelpFile = "file://" + Path.Combine(SpecialFolder.GetPath(
          SpecialFolderType.Windows), helpFileAndTopic);

        Process.Create("iexplore.exe", smartPhoneHelpFile);
      }
    }

    #region Help fields

    readonly string _helpFile;

    readonly string _helpLinkFile;

    #endregion
  }
}
