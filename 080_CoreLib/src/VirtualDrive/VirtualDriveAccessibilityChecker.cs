/*
 * Decides whether a virtual drive is installed but not yet connected. IsAccessible combines two
 * checks: IsInstalledVirtualDrive asks the Unity container for a launcher factory and treats a
 * successfully created launcher as proof of installation, and IsVirtualDriveEnabled reads a shared
 * settings INI file. The INI handler is shared state: IsVirtualDriveEnabled must call Load before
 * ReadSectionAndKeyFromIniFile can read from the loaded file.
 */
using Core.Lib.Interface;
using Core.Lib.IniParsing;
using Core.Lib.Utils;
using System;
using System.IO.Abstractions;
using System.Runtime.CompilerServices;

using Unity;
using Unity.Resolution;
namespace Core.Lib.VirtualDrive
{
    /// <summary>
    /// Класс, реализующий проверку доступности виртуального диска
    /// </summary>
    internal class VirtualDriveAccessibilityChecker : IVirtualDriveAccessibilityChecker
    {
        private readonly IFileSystem fileSystem;

        private readonly IIniFileHandler iniFileHandler;

        private readonly ICustomLogger logger;

        /// <summary>
        /// The container is kept so the launcher factory is looked up on every installation check,
        /// not once at construction.
        /// </summary>
        IUnityContainer unityContainer;

        /// <summary>
        /// Конструктор, инициализирующий переменные класса
        /// </summary>
        /// <param name="unityContainer">контейнер для преобразования зависимостей</param>
        /// <param name="iniFileHandler">INIファイルハンドラ</param>
        /// <param name="fileSystem">ファイルシステム</param>
        /// <param name="logger">ロガー</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VirtualDriveAccessibilityChecker(
            IUnityContainer unityContainer,
            IIniFileHandler iniFileHandler, 
            IFileSystem fileSystem, 
            ICustomLogger logger)
        {
            this.logger = logger;
            this.fileSystem = fileSystem;
            this.iniFileHandler = iniFileHandler;
            this.unityContainer = unityContainer;
        }

        /// <summary>
        /// 仮想ドライブがインストール済みかつ未接続かどうか
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsAccessible()
        {
            // Short-circuits, so the INI file is read only when the drive is installed. For
            // example, installed with VD=T gives false.
            return IsInstalledVirtualDrive() && !IsVirtualDriveEnabled();
        }

        /// <summary>
        /// 仮想ドライブが接続されているかどうか
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsVirtualDriveEnabled()
        {
            string sPlatform;
            // If the file cannot be loaded, the drive counts as not connected.
            if (!iniFileHandler.Load(fileSystem.Path.Combine(
                ApplicationFoldersProvider.Instance.PublicDocumentsDriveWare,
                @"Setting\PCV_CommonSetting.ini")))
            {
                return false;
            }
            // The value read here is the name of another section, which holds the VD flag.
            sPlatform = ReadSectionAndKeyFromIniFile(@"基本情報", @"接続機種");
            if (!iniFileHandler.ContainsSection(sPlatform))
            {
                return false;
            }
            // Only the exact string "T" means connected, so "t" or "True" give false.
            return ReadSectionAndKeyFromIniFile(sPlatform, "VD") == "T";
        }

        /// <summary>
        /// 仮想ドライブがインストールされているかどうか
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal bool IsInstalledVirtualDrive()
        {
            bool isInstalled;
            // An unregistered factory means not installed, with no resolution attempted.
            if (UnityContainerExtensions.IsRegistered<IVirtualDriveLauncherFactory>(this.unityContainer))
            {
                try
                {
                    IVirtualDriveLauncherFactory virtualDriveLauncherFactory = UnityContainerExtensions.Resolve<IVirtualDriveLauncherFactory>(this.unityContainer, new ResolverOverride[0]);
                    // A null factory or a null launcher both lead to a false result.
                    IVirtualDriveLauncher virtualDriveLauncher = virtualDriveLauncherFactory?.Create();
                    if (virtualDriveLauncher == null)
                    {
                        return false;
                    }

                    // The launcher is created only as a probe and is disposed at once.
                    virtualDriveLauncher.Dispose();
                    return true;
                }
                catch (Exception exception)
                {
                    // Any exception during resolution or creation is logged, and the drive is
                    // reported as not installed.
                    this.logger.Error(string.Concat("HEXOHHHBMDFLLLKBAABJJMOMJBJFKNOAH61: ", exception.ToString()));
                    isInstalled = false;
                }
                return isInstalled;
            }
            return false;
        }

        /// <summary>
        /// inifileを読み込むメソッド
        /// </summary>
        /// <param name="section">セクション名称</param>
        /// <param name="key">キー名称</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal string ReadSectionAndKeyFromIniFile(string section, string key)
        {
            // A null or empty section or key returns an empty string without querying the handler,
            // so the VD check then fails.
            if (string.IsNullOrEmpty(section))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }

            // The cast passes null through but throws if Get returns a non-string value.
            return (string)iniFileHandler.Get(section, key);
        }
    }
}
