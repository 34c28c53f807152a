using System;
using System.Runtime.CompilerServices;
using Core.Lib.Interface;

namespace MacroModule
{
    /// <summary>
    /// methoden zum zuganng der Sammel Variable des Backend
    /// </summary>
    internal class DriveUserMethodImpl : IMacroDriveUserInterface
    {
        private readonly string driveName;
        private readonly ICustomLogger macroDriveUserLogger;
        private readonly IRepository motionmanagerRepository;
        private readonly IServer ipcServer;

        private int Channel;
        private int DriveNode;
        /// <summary>
        /// the drive to work with
        /// </summary>
        private IDriveParameterSource usedDrive;

        /// <param name="drive">Name des vertreibers wie im Gezhler zu sehen</param>
        /// <param name="repository">verweis auf den Repositiorty</param>
        /// <param name="channel">sait des Bueschgerer das man zugreifen max wert 4</param>
        /// <param name="driveNode">Name des vertreiber im Env</param>
        /// <param name="server">verreiht signale fon den Motion Manage</param>
        /// <param name="logger">lolligt von den M nager</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DriveUserMethodImpl(string drive, IRepository repository, int channel, int driveNode, IServer server, ICustomLogger logger)
        {
            driveName = drive;
            motionmanagerRepository = repository;
            Channel = channel;
            DriveNode = driveNode;
            ipcServer = server;
            macroDriveUserLogger = logger;
            // The cast throws if the repository returns an object that is not an
            // IDriveParameterSource; a null result is kept and makes the cached reads and writes
            // fail softly.
            usedDrive = motionmanagerRepository.Load(Channel, DriveNode);
        }

        /// <summary>
        /// entwagen einen Fahrzeug Wert aus dem Backend
        /// </summary>
        /// <param name="group">OD inden ORY</param>
        /// <param name="index">sucjindenx der id</param>
        /// <returns>den ractghm als fload wenn keiner d</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float ParRead(int group, int index)
        {
            if (IsValidParameter(usedDrive) == false)
            {
                macroDriveUserLogger.Warn("DriveUserImpl ParRead fail Parameter: " + group + "." + index);
                return 0;
            }
            // Returns 0 both when the drive is invalid and when the cached value is null or not
            // convertible, so a macro cannot tell a real zero from a failure.
            return (float)ToDouble(usedDrive.GetParameterViewModel(@group, @index).ValueAsObject);
        }

        /// <summary>
        /// enzerchen parameter oder Wert vom device d
        /// </summary>
        /// <param name="group">OD bydte gr</param>
        /// <param name="index">sucjindenx der id</param>
        /// <returns>Wert zu id</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float ParReadFromDevice(int group, int index)
        {
            // Narrowing to float can lose precision, for example 16777217 reads back as 16777216.
            return (float)ReadValueFromDevice(@group, @index);
        }

        /// <summary>
        /// enzerchen parameter oder Wert vom device d Integer value
        /// </summary>
        /// <param name="group">OD bydte gr</param>
        /// <param name="index">sucjindenx der id</param>
        /// <returns>Wert zu id als Integer</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ParReadInt(int group, int index)
        {
            if (IsValidParameter(usedDrive) == false)
            {
                macroDriveUserLogger.Warn("DriveUserImpl ParRead fail Parameter: " + group + "." + index);
                return 0;
            }
            // The cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
            return (int)ToDouble(usedDrive.GetParameterViewModel(@group, @index).ValueAsObject);
        }

        /// <summary>
        ///enzerchen parameter oder Wert vom device d Integer value
        /// </summary>
        /// <param name="group">OD bydte gr</param>
        /// <param name="index">sucjindenx der id</param>
        /// <returns>Wert zu id als Integer</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ParReadIntFromDevice(int group, int index)
        {
            // Like ParReadInt this truncates, and on a failed device read it also returns 0.
            return (int)ReadValueFromDevice(@group, @index);
        }

        /// <summary>
        /// entwagen einen Fahrzeug Wert aus dem Backend
        /// </summary>
        /// <param name="group">OD inden ORY</param>
        /// <param name="index">sucjindenx der id</param>
        /// <param name="value">Konstenden Wert der geset vo den 4</param>
        /// <returns>1 bei fehlern sonst 0</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ParWrite(int group, int index, float value)
        {
            if (!IsValidParameter(usedDrive))
            {
                macroDriveUserLogger.Warn("DriveUserImpl ParWrite fail Parameter: " + group + "." + index);
                return 1;
            }

            // The float is stored boxed as a float; conversion to the parameter's own type is left
            // to the view model.
            usedDrive.GetParameterViewModel(@group, @index).ValueAsObject = value;
            return 0;
        }

        /// <summary>
        /// enzerchen parameter oder Wert vom device d Integer value
        /// </summary>
        /// <param name="group">OD bydte gr</param>
        /// <param name="index">sucjindenx der id</param>
        /// <param name="value">Wert zuy enzerchen</param>
        /// <returns>gibt 0 wenn ok sosnt 1</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ParWriteInt(int group, int index, int value)
        {
            if (IsValidParameter(usedDrive))
            {
                usedDrive.GetParameterViewModel(@group, @index).ValueAsObject = value;
            }
            else
            {
                macroDriveUserLogger.Warn("DriveUserImpl ParWrite fail Parameter: " + group + "." + index);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Target suchen und das zu zukommanden Vertreiber
        /// </summary>
        /// <param name="channel">sait des Bueschgerer das man zugreifen max wert 4</param>
        /// <param name="drivenode">der vertreiber in Env ve EtherCAT</param>
        /// <returns>1 wenn der Vertreiber nicht gedunden sonst 0</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Target(int channel, int drivenode)
        {
            // The new drive is loaded before any field changes, so a failed lookup returns 1 and
            // leaves channel, node and drive as they were.
            IDriveParameterSource tempDrive = motionmanagerRepository.Load(channel, drivenode);
            if (tempDrive == null)
            {
                return 1;
            }

            // Channel and DriveNode must change together with usedDrive, because device reads
            // build their address from these fields rather than from usedDrive.
            Channel = channel;
            DriveNode = drivenode;
            usedDrive = tempDrive;
            return 0;
        }

        /// <summary>
        /// gibt den Namen des Vertreibers aus
        /// </summary>
        /// <returns>der Name aus der UI</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string TargetName()
        {
            // This throws if no drive was loaded at construction and Target has never succeeded,
            // since usedDrive is then null.
            string getDriveName = usedDrive.DriveProperties.Name;
            if (getDriveName == null)
            {
                getDriveName = string.Empty;
            }

            return getDriveName;
        }

        /// <summary>
        /// geht siche wane der device in ordnunng ist unft gibt ein del zururit
        /// </summary>
        /// <param name="index">sucjindenx der id OD</param>
        /// <param name="subindex">OG</param>
        /// <returns>Wert vom device</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private double ReadValueFromDevice(int index, int subindex)
        {
            // Parameters map to index and subindex in this order, so group 3, index 5 on channel
            // 1, node 2 becomes "channel:1 device:2 index:3 subindex:5".
            string readparameter = string.Format("channel:{0} device:{1} index:{2} subindex:{3}", Channel, DriveNode, index, subindex);

            //device not Connected or no Server
            if (ipcServer == null || !((IAuthenticatedServer)ipcServer).IsUserAuthenticated(Channel, DriveNode))
            {
                macroDriveUserLogger.Warn("DriveUserImpl ReadValueFromDevice fail " + readparameter);
                return 0.0d;
            }

            return ToDouble(ipcServer.ReadValue(readparameter));
        }

        /// <summary>
        /// Convert El 邦ent in double
        /// </summary>
        protected internal static double ToDouble(object value, double defaultValue = 0.0)
        {
            if (value == null)
            {
                return defaultValue;
            }

            // A boxed double is returned directly to skip conversion.
            if (value is double)
            {
                return (double)value;
            }

            try
            {
                // The invariant culture keeps string values parsing the same way regardless of the
                // user's locale, so "1.5" is always 1.5.
                return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                return defaultValue;
            }
        }

        private static bool IsValidParameter(object e)
        {
            if (e == null)
            {
                return false;
            }

            // Only authenticated drive sources count as valid; an object without that interface
            // makes the cast throw instead of returning false.
            return ((IAuthenticatedDriveParameterSource)e).IsUserAuthenticated;
        }
    }
}
