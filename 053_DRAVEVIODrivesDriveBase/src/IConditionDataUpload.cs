/*
 * Declares the QR data steps: saving raw QR text, reading stored QR data by id, uploading a
 * QRCode, and parsing parameter data by QR code id.
 */
using DRAVEVIO.BELVIVAN.ConditionDataDB.Models;
using DRAVEVIO.BELVIVAN.Processing;

namespace DRAVEVIO.Drives.DriveBase
{
    public interface IConditionDataUpload
    {
        QRCode SaveOriginalQrData(string qrOriginalData);

        QRData GetExistingQrData(int id);

        void UploadQRdata(QRCode qr, int? ServiceEventID = null);

        void ParseParameterDataInDB(int QRCodeID, bool deletePreviouslyParsedData = false);
    }
}
