using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Text;
using DRAVEVIO.BELVIVAN.ConditionDataDB.Models;
using AutoMapper;
using DRAVEVIO.BELVIVAN.Processing;


namespace DRAVEVIO.Drives.DriveBase
{
    /// <summary>
    /// Class where all the condition data upload related functionalities are put
    /// </summary>
    public class ConditionDataUpload : IConditionDataUpload
    {
        #region Private members
        private readonly DIBv4ConditionDataContext _conditionDataContext;
        private readonly IMapper _mapper;
        #endregion
        #region Public methods and properties
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="conditionDataContext">DIBv4ConditionDataContext database context</param>
        public ConditionDataUpload(DIBv4ConditionDataContext conditionDataContext, IMapper mapper)
        {
            // Both dependencies are checked here so no method later has to guard against a null
            // context or mapper.
            if (conditionDataContext == null)
            {
                throw new ArgumentNullException("conditionDataContext");
            }

            if (mapper == null)
            {
                throw new ArgumentNullException("mapper");
            }

            _conditionDataContext = conditionDataContext;
            _mapper = mapper;            
        }

        /// <summary>
        /// This method should be run first after iPad has read the QR code
        /// if QR can't be read at all
        /// This method saves the original QR message for us as it is
        /// and gives us the ID for the row created
        /// </summary>
        /// <returns>Original data ID</returns>
        public QRCode SaveOriginalQrData(string qrOriginalData)
        {
            //Save message
            QRData qrData = new QRData()
            {

                QRDataString = qrOriginalData,
                CreationDate = DateTime.Now
            };

            try
            {
                _conditionDataContext.QRDatas.Add(qrData);
                // Saving first lets Entity Framework fill in the database-generated ID, which the
                // mapping then copies into the returned QRCode.
                _conditionDataContext.SaveChanges();

                //return the primary key of the QRData-row
                //by mapping it to QRCode object which has the Id
                return _mapper.Map<QRCode>(qrData);
            }
            catch (Exception)
            {
                // Any failure in adding, saving or mapping reaches the caller as this one generic
                // exception.
                throw new Exception("Condition data upload failed.");
            }
        }

        /// <summary>
        /// Method to retrieve an existing Condition data sotred in database based on the id given on the method.
        /// </summary>
        /// <param name="id">The id of the condition data to be retrieved from the database</param>
        public QRData GetExistingQrData(int id)
        {
            try
            {
                return _conditionDataContext.QRDatas.FirstOrDefault(d => d.ID.Equals(id));
            }
            catch (Exception)
            {
                throw new Exception("Condition data query failed.");
            }
        }

        /// <summary>
        /// This method should be run after we know what the message content is
        /// So after the QR has been read and validated by validationservice
        /// We will save the Service Event ID too
        /// </summary>
        public void UploadQRdata(QRCode qr, int? ServiceEventID = null)
        {
            try
            {
                // Get a existing condition data table
                QRData qrData = GetExistingQrData(qr.Id);

                // update the data that is included on the qr to the one provided on 
                _mapper.Map(qr, qrData);

                // When no service event is given, ServiceEventID keeps whatever value the mapping
                // left.
                if (ServiceEventID != null)
                {
                    qrData.ServiceEventID = ServiceEventID;
                }

                _conditionDataContext.SaveChanges();
            }
            catch (Exception)
            {
                throw new Exception("Condition data upload failed.");
            }
        }

        /// <summary>
        /// This method loads the drivedata (also contains the hexadecimal parameter code) and then parses it into a proper values
        /// That then can be used on the UI and are saved on a separate parsed table.
        /// 
        /// </summary>
        /// <param name="QRCodeID">Id of the condition data table row which equals the ID of the QRCode that has been read</param>
        /// <param name="deletePreviouslyParsedData">Should we delete any parsed parameter data that was on database based on the QRCodeId</param>
        public void ParseParameterDataInDB(int QRCodeID, bool deletePreviouslyParsedData = true)
        {
            var qrData = _conditionDataContext.QRDatas.Where(t => t.ID == QRCodeID).FirstOrDefault();
            // DCS880 drives are left out entirely, with nothing deleted or parsed. A missing row
            // does not stop the run.
            if(qrData != null && qrData.DriveType.ToUpper() == "DCS880")
            {
                return;
            }
            //Delete previsouly parsed data from the database, usually not needed as we save parameter data only for one event
            if (deletePreviouslyParsedData)
            {
                // Old parsed rows are removed and saved before new ones are added, so a rerun does
                // not duplicate them.
                var parsedParams = _conditionDataContext.ParsedParameterDatas.Where(ppd => ppd.QRDataID == QRCodeID);
                if (parsedParams.Any())
                {
                    foreach (ParsedParameterData parsedParam in parsedParams)
                    {
                        _conditionDataContext.ParsedParameterDatas.Remove(parsedParam);
                    }

                    _conditionDataContext.SaveChanges();
                }
            }

            // One timestamp for the whole run, so all rows added in it share a CreationDate.
            DateTime additionDate = DateTime.Now;

            //Load paramerers from DB
            var ParameterData = _conditionDataContext.ParameterDatas.Where(p => p.QRDataID == QRCodeID).ToList();

            // With no parameter rows nothing is added, though earlier parsed rows may already be
            // deleted.
            if (ParameterData.Any())
            {
                //Parse all parameters
                foreach (ParameterData parameter in ParameterData)
                {
                    ParsedParameterData ppd = new ParsedParameterData();                    
                    ppd.CreationDate = additionDate;
                    ppd.QRDataID = QRCodeID;
                    ppd.SerialNumber = parameter.QRData.SerialNumber;
                    try
                    {
                        // Rows whose index or group is not a plain integer get no parsed row.
                        ppd.ParameterIndex = int.Parse(parameter.ParameterIndex.Trim());
                        ppd.ParameterGroup = int.Parse(parameter.ParameterGroup.Trim());
                    }
                    catch
                    {
                        continue;
                    }
                    
                    ppd.ParameterValueHex = parameter.ParameterValue.Trim();                                     
                    
                    ParameterType pt = _conditionDataContext.ParameterTypes.Where(pt2 => pt2.Group == ppd.ParameterGroup).Where( pt3 => pt3.Index == ppd.ParameterIndex).FirstOrDefault();                    

                    // Without a matching type definition the parameter is not stored at all.
                    if (pt != null)
                    {
                        if (pt.DataType != null &&  pt.DataType.ToLower() == "float")
                        {
                            // The hex holds the raw 32-bit float pattern, e.g. 3F800000 gives 1.0.
                            var parameterValueDecimal = HexToFloat(parameter.ParameterValue.Trim());
                            // Going through decimal keeps float precision, so 0.1f is stored as
                            // 0.1. NaN or infinity makes this cast throw and ends the run unsaved.
                            ppd.ParameterValueDecoded = (double?)(decimal)parameterValueDecimal;
                        }
                        else
                        {
                            // Read as a signed 32-bit value: 00FF gives 255, FFFFFFFF gives -1.
                            // More than eight hex digits throws.
                            ppd.ParameterValueDecoded = int.Parse(parameter.ParameterValue, System.Globalization.NumberStyles.HexNumber);
                        }

                        ppd.ParameterDescription = pt.Description;
                        ppd.ParameterUnit = pt.Unit;
                        
                        // Limits apply only when both are set. The bounds themselves are allowed,
                        // e.g. Min 0, Max 100 alerts on 101.
                        if(pt.Min != null && pt.Max != null)
                        {
                            if (ppd.ParameterValueDecoded < pt.Min || ppd.ParameterValueDecoded > pt.Max)
                            {
                                ppd.ParameterValueAlert = "Parameter value is not between " + pt.Min + "-" + pt.Max;
                            }
                            ppd.Min = (double)pt.Min;
                            ppd.Max = (double)pt.Max;
                        }

                        _conditionDataContext.ParsedParameterDatas.Add(ppd);
                    }
                    



                }
                //save changes to DB
                _conditionDataContext.SaveChanges();


            }


        }

        /// <summary>
        /// AllowHexSpecifier takes bare hex digits only, with no 0x prefix or spaces, so callers
        /// trim first.
        /// </summary>
        private static float HexToFloat(string hexValue)
        {
            return BitConverter.ToSingle(
                BitConverter.GetBytes(
                    uint.Parse(hexValue, System.Globalization.NumberStyles.AllowHexSpecifier)), 0);
        }
        #endregion

    }
}
