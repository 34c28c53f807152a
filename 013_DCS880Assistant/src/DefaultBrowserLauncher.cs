/*
 * Opens a local file, with an optional fragment, in the user's default web browser on Windows.
 * Launch builds a file URI from the current directory, reads the per-user http handler from the
 * registry to find the browser's class key, and hands both to OpenInBrowser, which runs that
 * class's open command with the URI in place of %1. Commands containing "msedge", and any failure
 * while reading or running the command, are routed instead through explorer.exe with the URI as
 * its argument.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace DCS880_Assistant
{
    public static class DefaultBrowserLauncher
    {
        #region Public Methods

        public static void Launch(string filePath, string fragment)
        {
            var uri = BuildUrl(filePath, fragment);
            // The class key returned by GetBrowser is disposed here once the launch attempt ends.
            using (var browser = GetBrowser())
            {
                OpenInBrowser(browser, uri);
            }
        }

        private static Uri BuildUrl(
            string filePath,
            string fragment)
        {
            var fileUrl = new UriBuilder();
            fileUrl.Scheme = "file";
            // filePath is appended with no separator, so it should start with one: with current
            // directory C:\app and filePath \help.html the path becomes ///C:\app\help.html.
            fileUrl.Path = string.Format("{0}{1}{2}", "///", Environment.CurrentDirectory, filePath);

            if (!String.IsNullOrEmpty(fragment))
            {
                fileUrl.Fragment = fragment;
            }
            return fileUrl.Uri;
        }

        #endregion

        #region Private Methods

        private static RegistryKey GetBrowser()
        {
            var progId = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice", "ProgId", null)?.ToString();
            // Without a per-user choice, the generic htmlfile class is used.
            return progId == null ? Registry.ClassesRoot.OpenSubKey("htmlfile") : Registry.ClassesRoot.OpenSubKey(progId);
        }

        private static void OpenInBrowser(RegistryKey browser, Uri uri)
        {
            using (var command = browser.OpenSubKey(@"shell\open\command"))
            {
                var value = command?.GetValue(null)?.ToString();
                if (value != null && value.Contains("msedge"))
                {
                    EdgeBrowser(uri);
                    return;
                }
            }

            try
            {
                // The command is read again by the key's full name; any exception here or below
                // falls back to explorer.
                var commandLine = Registry.GetValue(browser.Name + @"\shell\open\command", null, null).ToString().Replace("%1", uri.AbsoluteUri);
                Split(commandLine, out var path, out var arguments);
                var process = new System.Diagnostics.Process();
                process.StartInfo.FileName = path;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.Arguments = arguments;
                process.Start();
            }
            catch
            {
                EdgeBrowser(uri);
            }
        }

        private static void EdgeBrowser(Uri uri)
        {
            var process = new System.Diagnostics.Process();
            var filepath = Environment.GetEnvironmentVariable("SystemRoot");
            process.StartInfo.FileName = string.Format(@"{0}\explorer.exe", filepath);
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.Arguments = uri.AbsoluteUri;
            process.Start();
        }

        private static void Split(string combined, out string path, out string arguments)
        {
            // A quoted path ends at the next unescaped quote and keeps its quotes: "C:\b.exe" -u x
            // gives path "C:\b.exe" and arguments -u x.
            if (combined[0] == '"')
            {
                var index = combined.IndexOf('"', 1);
                while (index != -1 && combined[index - 1] == '\\')
                {
                    index = combined.IndexOf('"', index + 1);
                }
                if (index == -1)
                {
                    throw new Exception();
                }
                path = combined.Substring(0, index + 1);
                arguments = combined.Substring(index + 1).Trim();
                return;
            }

            // An unquoted command is cut at its first whitespace into path and arguments.
            var tokens = combined.Split(null, 2);
            path = tokens[0];
            arguments = tokens[1];
        }
        #endregion
    }
}
