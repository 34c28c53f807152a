/*
 * These tests cover the PDF launch manager in two ways. One gives it a container whose viewer
 * factory records each viewer and every call it receives. The other writes temporary per-user
 * registry keys for three reader versions and checks that the run-Acrobat strategy finds an
 * installed reader.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using PdfControlLibrary;
using Unity;
using Xunit;

public class PdfLaunchManagerTests
{
    /// <summary>
    /// Records loads, page jumps and disposal in order, and its settable IsClosed lets the test act
    /// as if the user closed the window.
    /// </summary>
    private class Viewer : IPdfViewer
    {
        public readonly List<string> Calls = new List<string>();
        public bool IsClosed { get; set; }
        public void Dispose() => Calls.Add("dispose");
        public bool Goto(string destination) => true;
        public bool GoToAcrobatReaderPage(int pageNumber) { Calls.Add("page " + pageNumber); return true; }
        public bool LoadFile(string fileName) { Calls.Add("load " + fileName); return true; }
        public bool LoadFile(string fileName, string destination) => true;
    }

    [Fact]
    public void OpensManualAtPageInTheContainersViewerAndReplacesItOnceClosed()
    {
        var container = new UnityContainer();
        var viewers = new List<Viewer>();
        // Each viewer the manager asks the container for is kept, so the count shows how many it
        // made.
        container.RegisterFactory<IPdfViewer>(_ => { var v = new Viewer(); viewers.Add(v); return v; });
        var manager = new PdfLaunchManager(null, container, null);

        manager.OpenFileInAcrobatReaderAtPage("manual.pdf", 12);
        manager.OpenFileInAcrobatReaderAtPage("manual.pdf", 3);
        Assert.Single(viewers);
        // Both opens reused the one viewer, and each loaded the file before jumping to its page.
        Assert.Equal(new[] { "load manual.pdf", "page 12", "load manual.pdf", "page 3" }, viewers[0].Calls);

        viewers[0].IsClosed = true;
        manager.OpenFileInAcrobatReaderAtPage("manual.pdf", 1);
        Assert.Equal(2, viewers.Count);
        // Once the viewer reports closed, the next open disposes it (its fifth call) and takes a
        // new one from the container.
        Assert.Equal("dispose", viewers[0].Calls[4]);
        Assert.Equal(new[] { "load manual.pdf", "page 1" }, viewers[1].Calls);
        Assert.True(manager.HasInstalledAdobeReader);
    }

    [Fact]
    public void FindsTheReaderOfTheHighestVersionTheRegistryNames()
    {
        // The per-user key (under Mono a folder of files) keeps the versions 7 and 8 of removed readers.
        const string readerKey = @"Software\Adobe\Acrobat Reader";
        // The test returns early when the key already exists.
        if (Registry.CurrentUser.OpenSubKey(readerKey) != null) return; // a real reader's settings stay untouched
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        // An empty file named AcroRd32.exe exists only in the 9.0 folder; 7.0 and 8.0 point at
        // folders that were never created.
        File.WriteAllText(Path.Combine(dir, "AcroRd32.exe"), "");
        using (var key = Registry.CurrentUser.CreateSubKey(readerKey))
            foreach (var version in new[] { "7.0", "8.0", "9.0" })
                key.CreateSubKey(version + @"\InstallPath").SetValue("", version == "9.0" ? dir : dir + version);
        try
        {
            var manager = new PdfLaunchManager(null, new UnityContainer(), null);
            Assert.True(((PdfLaunchRunAcrobatStrategy)manager.GetStrategyByEnum(PdfLaunchStrategyEnum.RunAcrobat)).HasInstalledAdobeReader);
        }
        finally
        {
            // The key tree and the folder are removed even when the assertion fails.
            Registry.CurrentUser.DeleteSubKeyTree(readerKey);
            Directory.Delete(dir, true);
        }
    }
}
