/*
 * Builds a drive parameter source from two fixed file names in the given folder. sample_drive.xml
 * is handed to FakeOpcServerFromFile, which backs a RepositoryViewModel, and the repository then
 * loads TestParameterFile.duparams.
 */
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.Repository;
using System.IO;

namespace Dravevio.GraphHost.Controls
{
    public class TestDataLoader
    {
        public IDriveParameterSource LoadTestDrive(string rootPath)
        {
            var drivePath = Path.Combine(rootPath, "sample_drive.xml");
            var paramPath = Path.Combine(rootPath, "TestParameterFile.duparams");

            var fakeServer = new FakeOpcServerFromFile(null, Core.Lib.BaseClass.Logger.Instance, drivePath);
            var repviewModel = new RepositoryViewModel(fakeServer);

            var testFile = new FileInfo(paramPath);

            return repviewModel.Load(testFile);
        }
    }
}
