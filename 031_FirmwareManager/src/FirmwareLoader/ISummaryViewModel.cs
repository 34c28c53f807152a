/*
 * Fills a summary view from one UploadingProcessResultDTO.
 */
namespace FirmwareManager.FirmwareLoader
{
    public interface ISummaryViewModel
    {
        void Configure(UploadingProcessResultDTO resultDTO);
    }
}
