/*
 * One file sent as an MTOM part by WebServiceCallWithAttachements. Name fills the part's name and
 * filename, Cid its Content-ID, and FilePath points to the bytes that are read.
 */
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;
using Core.Lib.Extensions;
using System.IO;

namespace DRAVEVIO.DS.MoR.Client
{
  public class MorFieldReportAttachement
  {
    public MorFieldReportAttachement(string cid, string name, string filePath)
    {
      this.Cid = cid;
      this.Name = name;
      this.FilePath = filePath;
    }

    /// <summary>
    /// For a path ending in "my log.txt", Name is "my log.txt" and Cid is Name passed through
    /// RemoveWhiteSpaces.
    /// </summary>
    public MorFieldReportAttachement(string filePath)
    {
      this.FilePath = filePath;
      this.Name = Path.GetFileName(filePath);
      this.Cid = this.Name.RemoveWhiteSpaces();
    }

    public MorFieldReportAttachement()
    {
    }

    public string Cid { get; set; }

    public string FilePath { get; set; }

    public string Name { get; set; }
  }
}
