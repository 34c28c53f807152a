using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.IO.Compression;
using UffTool;
using UffTool.UffSections;

namespace Xml2UffTool {
  public partial class Xml2UffTool {

    /// <summary>
    /// Adds the application license to the resulting Uff-File
    /// </summary>
    /// <param name="licensepath">path to the encrypted license</param>
    /// <returns><see cref="Xml2UffStatus"/>Result of the operation</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Xml2UffStatus AddApplicationLicense(string licensepath) {
      // The decrypted license package is copied into the current directory and extracted to the
      // UffTestSystem subfolder; the folder names found there select the pre- and post-license
      // files.
      GC.Collect();
      var dec = LicenseDecryptor.Decrypt(licensepath);
      if(dec.Key) {

        var myStream = new FileStream(dec.Value, FileMode.Open);
        var customLicStream = File.Create(Path.Combine(Directory.GetCurrentDirectory(), "UffGenerator.exe"));

        // The decrypted data is copied to a file in the working directory so ZipFile can extract
        // it from a path.
        myStream.CopyTo(customLicStream);

        myStream.Close();
        customLicStream.Close();

        // check for testconfig license zip
        ZipFile.ExtractToDirectory(Path.Combine(Directory.GetCurrentDirectory(), "UffGenerator.exe"),
                                   Path.Combine(Directory.GetCurrentDirectory(), "UffTestSystem"));

        DirectoryInfo downloadDirectory = new(Path.Combine(Directory.GetCurrentDirectory(), "UffTestSystem"));

        // If the archive holds no subdirectories, no license paths can be found and registration
        // counts as failed.
        if(downloadDirectory.GetDirectories().Count() == 0) {
          return Xml2UffStatus.AddLicenseRegistrationFailed;
        }

        DirectoryInfo[] foundDownloads = downloadDirectory.GetDirectories();

        foreach(var di in foundDownloads) {
          // A folder named "LicenseDone" also contains "License", so it sets applPreLicPath too;
          // the later folder in enumeration order wins.
          if(di.Name.Contains("License")) {
            var file = di.GetFiles().FirstOrDefault();
            if(file != null) {
              applPreLicPath = file.FullName;
            }
          }
          // Only the first file in each matching folder is used; an empty folder leaves the path
          // unchanged.
          if(di.Name.Contains("LicenseDone")) {
            var fileDone = di.GetFiles().FirstOrDefault();
            if(fileDone != null) {
              applPostLicPath = fileDone.FullName;
            }
          }

        }

      } else {
        return Xml2UffStatus.AddLicenseRegistrationFailed;
      }


      return Xml2UffStatus.Success;

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static void AddEngLog(object myStreamName, object sb) {
      var log = (StringBuilder)sb;
      log.Append("Log added at: ");
      log.AppendFormat("{0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
      log.AppendLine(".");
      log.AppendFormat("Encrypted FwApplication: {0}. ", myStreamName);
      log.AppendLine("UFF-File contains an encrypted TestApplication. To change it, please parse a non-encrypted UFF-File!");
    }

    /// <summary>
    /// Adds the FwApplCode to the resulting Uff-File
    /// </summary>
    /// <param name="srcStream">Stream containing the application code xml</param>
    /// <returns><see cref="Xml2UffStatus"/>Result of the operation</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Xml2UffStatus AddApplCode(Stream srcStream) {
      var subsetData = new List<int[]>();

      LogMsg("For Uff version reaingin application not possible!", LogLevel.Info);

      _creatingApplication = true;
      try {
        XmlSerializer deserializer = new XmlSerializer(typeof(ApplicationCode));
        var obj = deserializer.Deserialize(XmlReader.Create(srcStream, new XmlReaderSettings {
          DtdProcessing = DtdProcessing.Prohibit,
          XmlResolver = null
        }));

        if(obj is ApplicationCode code) {

          List<byte> appdata = new List<byte>(code.FwApplicationAsAsciiHex);
          // Pads the byte array with zeros to a multiple of 4 so every chunk below can be read as
          // whole Int32 values; e.g. 10 bytes become 12. The padded array replaces the original,
          // so the length and LANSARA computed later include the padding.
          while(appdata.Count % 4 != 0) {
            appdata.Add(0);
          }
          code.FwApplicationAsAsciiHex = appdata.ToArray();

          var brs = new BinaryReader(new MemoryStream(code.FwApplicationAsAsciiHex));
          while(brs.BaseStream.Position < brs.BaseStream.Length) {
            // Splits the code into chunks of 1976 bytes (494 ints). Because 1976 and the padded
            // length are both multiples of 4, the last chunk is also a multiple of 4 and ReadInt32
            // never hits a partial value.
            var line = brs.ReadBytes(1976);
            if(line == null || line.Length < 1)
              break;

            BinaryReader rd = new BinaryReader(new MemoryStream(line));
            List<int> data = new List<int>();
            // A do-while reads at least one int per chunk; this holds because a chunk is only
            // processed when it has at least one byte, and after padding that means at least 4.
            do {
              data.Add(rd.ReadInt32());
            } while(rd.BaseStream.Position < rd.BaseStream.Length);

            subsetData.Add(data.ToArray());
          }

          UffIfSection section = new UffIfSection((byte)eSectionCode.TP_INTERFACE_404_ENG_LOG, (byte)eBlockId.TP_RESULT_EL_ENG_LOG_404,
                                                  (CompFunc)eBlockCompressFunction.BlockCompressFunctionIsIdentity, 1);

          //check if license was given
          if(File.Exists(applPreLicPath)) {
            try {
              UffContainer container = new UffContainer();
              using(var myStream = File.OpenRead(applPreLicPath)) {
                var uffList = container.DeSerialize(myStream);

                // Only license blocks from the FW info section are copied; any other blocks in the
                // license file are ignored.
                foreach(var lic in uffList.Where(e => e.VaSection == eTpuVarSectionCode.TPU_VAR_INTERFACE_100_FW_INFO
                                                        && e.VaBlock == eBlockId.TP_RESULT_FW_INFO_100_LICENSE)) {
                  section.AddBlock(lic);
                }
              }
            } catch {
              GC.Collect();
              return Xml2UffStatus.AddLicenseCheckFailed;
            }
          }

          //check if a interface version check should be added
          if(_applIFVersionCheckActive) {
            // _applIFVersionName must match a CheckOp member name exactly, otherwise Enum.Parse
            // throws and the outer catch returns XmlDeserializationFailed.
            UffVersionInterfaceCheck ifCheck = new UffVersionInterfaceCheck((CheckOp)Enum.Parse(typeof(CheckOp), _applIFVersionName),
                                                                            BitConverter.ToUInt32((byte[])BitConverter.GetBytes(_applIFVersionValue), 0),
                                                                            0, eVersionId.TP_RESULT_VERSION_INTERFACE_CHECK_146);
            // The check's block and break results are set here for the interface check; both are
            // set before the block is added to the section.
            ifCheck.BlockOperation = eCheckCmd.FAILURE;
            ifCheck.BreakOperation = eCheckCmd.SUCCESS;
            section.AddBlock(ifCheck);
          }


          int index = 0;
          foreach(var item in subsetData) {
            // Each chunk carries the total padded length and its zero-based index, so chunk 0 is
            // the first 1976 bytes. StartAddress and StartingPoint are cast to short and lose any
            // higher bits.
            UffApplCode subsetAppl = new UffApplCode((short)code.StartAddress, (short)code.StartingPoint, code.FwApplicationAsAsciiHex.Length,
                                                    index++, item);
            section.AddBlock(subsetAppl);
          }



          // The LANSARA covers the padded byte array, not the raw XML bytes.
          var lansara = SoftwareDataForIfV41.CalcLansara32(code.FwApplicationAsAsciiHex, code.FwApplicationAsAsciiHex.Length);
          byte[] lansaraBytes = BitConverter.GetBytes(lansara);
          var lansaraValue = BitConverter.ToUInt32(lansaraBytes, 0);
          // The LANSARA block is kept in a field as well as being added to the section.
          SyrbRneVdW = new UffVersionInterfaceData(lansaraValue, 0, 0,
                                                      eVersionId.TP_RESULT_VERSION_INTERFACE_LANSARA_140);

          section.AddBlock(SyrbRneVdW);

          //check if license was given
          if(File.Exists(applPostLicPath)) {
            try {
              UffContainer container = new UffContainer();
              using(var myStream = File.OpenRead(applPostLicPath)) {
                var uffList = container.DeSerialize(myStream);

                foreach(var lic in uffList.Where(e => e.VaSection == eTpuVarSectionCode.TPU_VAR_INTERFACE_100_FW_INFO
                                                        && e.VaBlock == eBlockId.TP_RESULT_FW_INFO_100_LICENSE)) {
                  section.AddBlock(lic);
                }


              }
            } catch {
              // Unlike the pre-license read, which returns AddLicenseCheckFailed, a failure here
              // returns AddLicenseRegistrationFailed.
              return Xml2UffStatus.AddLicenseRegistrationFailed;
            } finally {
              GC.Collect();
            }
          }

          TSVb8d1KK4.Add(section);
        } else {
          return Xml2UffStatus.XmlDeserializationFailed;
        }
      } catch(FileNotFoundException) {
        return Xml2UffStatus.FileOpenFailed;
      } catch(DirectoryNotFoundException) {
        return Xml2UffStatus.FileOpenFailed;
      } catch(Exception e) {
        AddLogString("Unknown Exception: " + e.Message);
        return Xml2UffStatus.XmlDeserializationFailed;
      } finally {
        GC.Collect();
      }

      return Xml2UffStatus.Success;
    }

    /// <summary>
    /// Add safety parameter version to uff file.
    /// </summary>
    /// <param name="sourceXmlPath">Path to a xml file containing a <see cref="SafetyParameterVersion"/></param>
    /// <returns><see cref="Xml2UffStatus"/>Result of the operation</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Xml2UffStatus AddSafetyParamVersion(string sourceXmlPath) {
      // The stream opened here is handed to the stream overload. An invalid path is reported
      // here as FileOpenFailed before that overload runs.
      Stream srcStream;
      try {
        srcStream = File.OpenRead(sourceXmlPath);
      } catch(FileNotFoundException) {
        return Xml2UffStatus.FileOpenFailed;
      } catch(DirectoryNotFoundException) {
        return Xml2UffStatus.FileOpenFailed;
      }
      return AddSafetyParamVersion(srcStream);
    }


    /// <summary>
    /// Add safety parameter version to uff file.
    /// </summary>
    /// <param name="srcStream">Stream of a xml file containing a <see cref="SafetyParameterVersion"/></param>
    /// <returns><see cref="Xml2UffStatus"/>Result of the operation</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Xml2UffStatus AddSafetyParamVersion(Stream srcStream) {
      try {
        XmlSerializer deserializer = new XmlSerializer(typeof(SafetyParameterVersion));
        var obj = deserializer.Deserialize(XmlReader.Create(srcStream, new XmlReaderSettings {
          DtdProcessing = DtdProcessing.Prohibit,
          XmlResolver = null
        }));

        if(obj is SafetyParameterVersion param) {
          //check if version date is filled
          if(param.CreationDate.Year < 2000) {
            param.CreationDate = DateTime.Now;
          }


          int version = (param.VersionMajor << 24) |
                        (param.VersionMinor << 16) |
                        (param.VersionBuild << 8) |
                        param.VersionBugfix;

          UffSafetyParamVersion uffPara = new UffSafetyParamVersion((UInt16)param.Infveol,
                                                                     param.CreationDate,
                                                                    version, param.Id);

          // The safety parameter version is inserted at the front of both lists so it comes before
          // all other sections.
          TSVb8d1KK4.Insert(0, uffPara);
          // The second list is created on demand the first time this is called.
          if(QZQbHu0Js2 == null) QZQbHu0Js2 = new List<UFFBase>();
          QZQbHu0Js2.Insert(0, uffPara);




        } else {
          return Xml2UffStatus.XmlDeserializationFailed;
        }
      } catch(ArgumentOutOfRangeException) {
        return Xml2UffStatus.InputValueOutOfRange;
      } catch(FileNotFoundException) {
        return Xml2UffStatus.FileOpenFailed;
      } catch(DirectoryNotFoundException) {
        return Xml2UffStatus.FileOpenFailed;
      } catch(Exception e) {
        AddLogString("Unknown Exception: " + e.Message);
        return Xml2UffStatus.XmlDeserializationFailed;
      }

      return Xml2UffStatus.Success;
    }

    /// <summary>
    /// Add modified Fw parameters (sysco) to the resulting Uff-File
    /// </summary>
    /// <param name="sourceXmlPath">Path to xml file containing a <see cref="SyscoVariables"/></param>
    /// <returns><see cref="Xml2UffStatus"/>Result of the operation</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Xml2UffStatus ModifyFwParameters(string sourceXmlPath) {
      return ModifyFwParameters(File.OpenRead(sourceXmlPath));
    }
  }
}
