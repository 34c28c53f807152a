/*
 * Shows a static image in a picture box. The image path comes from the translated config path and
 * is resolved again when the config is loaded and when texts are re-translated. In design mode the
 * file is looked up under the project's parent folder and cleared if missing. Otherwise the file
 * is looked up in the current package whose version matches the configured package version, and a
 * missing file raises an exception.
 */
using System;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using System.Drawing;
using System.Linq;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.IO;

namespace DRAVEVIO.DriveStartup.Components
{
    [ComponentConfigurator(typeof(DsImageConfigurator))]
    public class DsImage: DsGenericComponent<PictureBox, ImageComponentConfig>
    {
        private const string PackageSubfolder = "PACKAGE_SUBFOLDER";

        public DsImage()
        {
            Config.Mode = ControlMode.Static;
        }

        /// <summary>
        /// This method always returns empty string.
        /// </summary>
        public override string Value
        {
            get { return string.Empty; }
            set { }
        }

        /// <inheritdoc />
        public override void RefreshTranslatedTexts()
        {
            base.RefreshTranslatedTexts();
            if (Control != null)
            {
                // The image is reloaded only once the control exists, so a language change can
                // switch to a translated image.
                SetImage(Config.TranslatedPath);
            }
        }

        /// <inheritdoc />
        protected override void InitializeFromConfig()
        {
            base.InitializeFromConfig();
            SetImage(Config.TranslatedPath);
        }

        /// <summary>
        /// Despite its name, this throws rather than failing quietly: First throws
        /// InvalidOperationException when no current package has the configured version, and a
        /// missing file throws FileNotFoundException.
        /// </summary>
        private void TrySetImageFromLastPackage(string path)
        {
                var packageMgmt = Context.Resolve<IProjectManagementService>();

                var version = Configuration[ConfigurationConstants.PackageVersion];
                // The result is package path, then the subfolder constant, then the relative image
                // path.
                var imgPath = Path.Combine(Path.Combine(packageMgmt.CurrentPackages.First(pckg => pckg.Version == version.Value).Path, PackageSubfolder), path);

                if (File.Exists(imgPath))
                {
                    Control.Image = Image.FromFile(imgPath);
                }
                else
                {
                    throw new FileNotFoundException("Cannot find component package image " + imgPath);
                }
        }

        /// <summary>
        /// Sets the image from <paramref name="path"/> if it is avaiable. The image is only set when the component is connected and <paramref name="path"/> is resolved as follows:
        /// <list type="bullet">
        /// <item>In design mode, the path is relative to the packages folder of the current project</item>
        /// <item>Otherwise, the path is relative to the package matching the component version</item>
        /// </list>
        /// </summary>
        /// <param name="path">Path of image</param>
        private void SetImage(string path)
        {
            // A null or empty path returns early and leaves any image already shown in place.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            // When the component is not connected, nothing is loaded, because Context and the
            // configuration are needed to resolve the path.
            if (IsConnected)
            {
                if (IsDesignMode)
                {
                    SetImageFromDesignMode(path);
                }
                else
                {
                    TrySetImageFromLastPackage(path);
                }
            }
        }

        private void SetImageFromDesignMode(string path)
        {
            var projectStorage = Context.Resolve<IProjectManagementService>();
            var projectPath = projectStorage.CurrentFile;
            if (string.IsNullOrEmpty(projectPath))
            {
                return;
            }

            // This is the parent of the project file's folder; for example, a project at
            // C:\a\b\p.proj gives C:\a, and the image is looked up under C:\a plus the subfolder
            // constant.
            var packagesDir = new FileInfo(projectPath).Directory.Parent;
            // Parent is null when the project file's folder is a root directory.
            if (packagesDir == null)
            {
                m_loggerManager.LogInformation("Error: Cannot find packages folder from project {0}" +
                                                                 "Image {1} will not be shown.", projectPath, path);
                return;
            }
            
            var filePath = Path.Combine(Path.Combine(packagesDir.FullName, PackageSubfolder), path);
            if (File.Exists(filePath))
            {
                Control.Image = Image.FromFile(filePath);
            }
            else
            {
                // Unlike the package path, a missing file in design mode clears the image instead
                // of throwing.
                Control.Image = null;
            }
        }
    
    }
}
