using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using System;
using System.Threading;
using Core.Lib;

namespace Core.Modules.OpcServer.Wrapper
{
    /// <summary>
    /// Wrapper-Klasse für einen Umrichter der Baureihe ACS x80.
    /// </summary>
    public partial class OpcDriveACSX80 : OpcDrive
    {
        // Items created when first asked for, the product family and the cancel request of the
        // fault and event log reading.
        private IDataItem vLeMDgwCDXq, VLTMDNCuwmV, AWQMDlvNYl5, FA0MDmiMI1k, GEVMD6CNNe8, wy5MDaJsXl6, GKjMDOGuCMM;
        private DataItem connectionDataItem;
        private String iIgMDZ8PuNW = String.Empty;
        private bool isReadLogCanceled;

        /// <summary>Übergibt, ob der Umrichter eine Warnung meldet.</summary>
        public override bool IsWarning
        {
            get
            {
                ACSX80StatusBitField warnings = new ACSX80StatusBitField();

                // Liegt ein Wert vor, dann das Warnbit auswerten.
                if (statusBitFieldItem.Value != null)
                {
                    // The cast assumes the item holds a UInt32. Another boxed type throws here
                    // instead of returning false.
                    warnings.Word = (UInt32)statusBitFieldItem.Value;
                    return warnings.BIT_Warning;
                }

                // Kein Wert vorhanden.
                return false;
            }
        }

        /// <summary>Übergibt das OPC-Datenobjekt über den Zeitpunkt des letzten aufgetretenen Fehlers.</summary>
        public IDataItem LastFaultTimeItem
        {
            get
            {
                String Address;

                // Gibt es bereits ein Objekt, dann dieses zurückgeben.
                if (vLeMDgwCDXq != null) return vLeMDgwCDXq;
                else
                {
                    // Andernfalls ein neues Datenobjekt erstellen und zurückgeben.
                    Address = GetDriveAddress() + CharTable.CE000C4FF;
                    // The same constant serves as the address suffix and as the item name. The
                    // item is created once and reused on later calls.
                    vLeMDgwCDXq = CreateDataItem(Address, CharTable.CE000C4FF);
                    return vLeMDgwCDXq;
                }
            }
        }

        /// <summary>Übergibt die Anzahl der Einträge im Fehlerdatenlogger.</summary>
        public UInt32 NumberOfLoggers
        {
            get
            {
                try
                {
                    String Address = GetDriveAddress() + CharTable.CE000BC7E;
                    // Any read or conversion failure, including a missing address, yields 0, so 0
                    // cannot be told apart from an empty logger.
                    return Convert.ToUInt32(server.ReadValue(Address));
                }
                catch
                {
                    // Fehler - Exception, geben Null zurück
                    return 0;
                }
            }
        }

        /// <summary>Übergibt die Anzahl der bereitgestellten Triggerdaten.</summary>
        public UInt32 NumberOfTriggers
        {
            get
            {
                try
                {
                    String Address = GetDriveAddress() + CharTable.CE000BCDC;
                    return Convert.ToUInt32(server.ReadValue(Address));
                }
                catch
                {
                    // Fehler - Exception, geben Null zurück
                    return 0;
                }
            }
        }

        /// <summary>Übergibt oder setzt die Produktfamilie.</summary>
        public override String ProductFamily
        {
            get { return iIgMDZ8PuNW; }
            set
            {
                // Null is stored as an empty string, so the getter never returns null once this
                // setter has run.
                if (value != null) iIgMDZ8PuNW = value;
                else iIgMDZ8PuNW = String.Empty;
            }
        }

        /// <summary>Übergibt alle gebündelten Umrichter-Parameter.</summary>
        public override DriveProperties Properties
        {
            get
            {
                // Everything runs under the lock, so two threads cannot each build a container.
                // The first finished container is cached and returned from then on, even if the
                // reads yielded no drive type.
                lock (driveIsConnectedLock)
                {
                    // Gibt es den Parameter-Container noch nicht, dann erstellen.
                    if (driveRadiusAuthProp == null)
                    {
                        DriveProperties NewProperties = drivePropertiesFactory.Create(this);
                        String DeviceAddress;
                        String Address;
                        Object Value;
                        Int32 Start, End;

                        NewProperties.DriveModel = String.Empty;

                        // Den Gerätebezeichner in geschweiften Klammern aus der Adresse ermitteln.
                        DeviceAddress = GetDriveAddress();
                        Start = DeviceAddress.IndexOf('{');
                        End = DeviceAddress.IndexOf('}');
                        // The identifier is the span from the first '{' to the first '}', braces
                        // included; e.g. "x{A1}y" yields "{A1}". If either brace is missing,
                        // IndexOf returns -1 and Substring throws, so the container stays null and
                        // the next call tries again.
                        DeviceAddress = DeviceAddress.Substring(Start, End - Start + 1);

                        Address = DeviceAddress + CharTable.CE002746E;
                        Value = server.ReadValue(Address);
                        if (Value != null)
                        {
                            NewProperties.Kind = Value.ToString();

                            // Ist keine oder die Standardkennung hinterlegt, dann die Herkunft festlegen.
                            if ((String.Compare(NewProperties.Kind, CharTable.CE002877A, true) == 0) || String.IsNullOrEmpty(NewProperties.Kind))
                                NewProperties.SourceType = DataSourceType.OfflineDrive;
                        }
                        else
                        {
                            // Andernfalls die Ersatzadresse lesen.
                            Address = DeviceAddress + CharTable.CE0027496;
                            Value = server.ReadValue(Address);
                            if (Value != null) NewProperties.Kind = Value.ToString();
                        }

                        driveRadiusAuthProp = NewProperties;
                    }

                    return driveRadiusAuthProp;
                }
            }
        }

        /// <summary>Übergibt den Referenzwert für die maximal einstellbare Drehzahl.</summary>
        public override Double ReferenceMax { get { return base.ReferenceMax; } }

        /// <summary>Übergibt den Referenzwert für die minimal einstellbare Drehzahl.</summary>
        public override Double ReferenceMin { get { return base.ReferenceMin; } }

        /// <summary>Übergibt die Einheit, in der die Informationen des Drives angegeben sind.</summary>
        public override String ReferenceUnit
        {
            get
            {
                String Address = GetDriveAddress() + CharTable.CE000C53B;
                object Unit;

                // A read failure or a null result both come back as an empty string, never null.
                Unit = String.Empty;
                try
                {
                    // The value is requested as VT_BSTR, so the final cast to String relies on the
                    // reader returning a string.
                    serverOpc.ReadValue(Address, out Unit, OPC_COM_VARENUM.VT_BSTR);
                    if (Unit == null) Unit = String.Empty;
                }
                catch { Unit = String.Empty; }
                return (String)Unit;
            }
        }

        /// <summary>Übergibt die Versionsnummer des Safety-Moduls.</summary>
        public UInt32 SafetyModuleVersion
        {
            get
            {
                try
                {
                    String Address = GetDriveAddress() + CharTable.CE000C613;
                    return Convert.ToUInt32(server.ReadValue(Address));
                }
                catch
                {
                    // Fehler - Exception, geben Null zurück
                    return (0);
                }
            }
        }

        /// <summary>Übergibt das Datenobjekt mit der aktiven Sollwert-Bezugsquelle.</summary>
        protected override IDataItem ActiveReferenceDataItem
        {
            get
            {
                String Address;

                if (VLTMDNCuwmV != null) return VLTMDNCuwmV;
                else
                {
                    Address = GetDriveAddress() + CharTable.CE000C42A;
                    // This is created lazily and cached; the constant is both the address suffix
                    // and the item name.
                    return VLTMDNCuwmV = CreateDataItem(Address, CharTable.CE000C42A);
                }
            }
        }

        /// <summary>Übergibt das Datenobjekt für den aktuellen Sollwert.</summary>
        protected override IDataItem ActualReferenceDataItem
        {
            get
            {
                String Address;

                // Ist für den aktuellen Wert bereits ein Datenobjekt vorhanden, dann dieses liefern.
                if (AWQMDlvNYl5 != null) return AWQMDlvNYl5;
                else
                {
                    // Andernfalls anlegen und liefern.
                    Address = GetDriveAddress() + CharTable.CE00043EC;
                    return AWQMDlvNYl5 = CreateDataItem(Address, CharTable.CE00043EC);
                }
            }
        }

        /// <summary>Übergibt das Datenobjekt, mit dem überwacht wird, ob die Kommunikation mit der Hardware unterbrochen wurde.</summary>
        protected DataItem ConnectionDataItem
        {
            get
            {
                String Address;
                Object FeedbackData;
                DataItem NewDataItem;

                // Ist bereits ein Datenobjekt bekannt, dann dieses liefern.
                if (connectionDataItem != null) return connectionDataItem;
                else
                {
                    // Andernfalls die verwendete Adresse bestimmen und lesend auf die besagte Adresse zugreifen.
                    Address = GetDriveAddress() + CharTable.CE0004446;

                    // Versucht lesend auf die Adresse zuzugreifen.
                    FeedbackData = server.ReadValue(Address);
                    // The first read happens before the item exists. If it throws, nothing is
                    // cached and the next call tries again.
                    NewDataItem = new DataItem();
                    NewDataItem.Server = server;
                    NewDataItem.UpdateValue(FeedbackData);
                    NewDataItem.Name = CharTable.CE000BE73;
                    NewDataItem.OpcAddress = Address;
                    // The item is always polled, because losing it would hide a dropped
                    // connection.
                    NewDataItem.PollingPriority = ItemPollingPriority.AllwaysPolled;

                    // Anschließend wird mit der Überwachung des Datenobjektes begonnen.
                    NewDataItem.Updated += ConnectionDataItemUpdated;
                    return connectionDataItem = NewDataItem;
                }
            }
        }

        /// <summary>Übergibt das erste Datenobjekt aus der Umrichtergruppe.</summary>
        private IDataItem GetGroupStatusItem()
        {
            // If the group or item is missing, the result stays null and the lookup is repeated on
            // every call until it succeeds.
            if (FA0MDmiMI1k == null)
                FA0MDmiMI1k = (IDataItem)OpcGroups.GetChild(CharTable.CE00090C0)?.GetChild(CharTable.CE00287E2)?.GetItem(CharTable.CE000B0F6);
            return FA0MDmiMI1k;
        }

        /// <summary>Übergibt das zweite Datenobjekt aus der Umrichtergruppe.</summary>
        private IDataItem GetGroupSpeedItem()
        {
            if (GEVMD6CNNe8 == null)
                GEVMD6CNNe8 = (IDataItem)OpcGroups.GetChild(CharTable.CE00090C0)?.GetChild(CharTable.CE00287E2)?.GetItem(CharTable.CE000B11A);
            return GEVMD6CNNe8;
        }

        /// <summary>Übergibt das Datenobjekt für die Sollwert-Bezugsquelle.</summary>
        private IDataItem GetReferenceSourceItem()
        {
            String Address;

            if (wy5MDaJsXl6 != null) return wy5MDaJsXl6;
            else
            {
                Address = GetDriveAddress() + CharTable.CE000C42E;
                return wy5MDaJsXl6 = CreateDataItem(Address, CharTable.CE000C42E);
            }
        }

        /// <summary>Übergibt das Datenobjekt für die Fehlerzeit.</summary>
        private IDataItem GetFaultTimeItem()
        {
            String Address;

            // Gibt es bereits ein Objekt, dann dieses zurückgeben.
            if (GKjMDOGuCMM != null) return GKjMDOGuCMM;
            else
            {
                // Andernfalls ein neues Datenobjekt erstellen und zurückgeben.
                Address = GetDriveAddress() + CharTable.CE000BFB6;
                return GKjMDOGuCMM = CreateDataItem(Address, CharTable.CE000BFB6);
            }
        }

        /// <summary>Übergibt das Datenobjekt für das Status-Wort des Umrichters.</summary>
        private IDataItem GetStatusWordItem()
        {
            String Address;

            if (statusBitFieldItem != null) return statusBitFieldItem;
            else
            {
                Address = GetDriveAddress() + CharTable.CE00090C0;
                return statusBitFieldItem = CreateDataItem(Address, CharTable.CE00090C0);
            }
        }

        /// <summary>Übergibt die Umrichtergruppe, der der Umrichter zugeordnet ist.</summary>
        /// <param name="opcDrive">Der Umrichter, von dem die Umrichtergruppe abgefragt werden soll.</param>
        /// <returns>Übergibt die Umrichtergruppe des Umrichters.</returns>
        public static explicit operator OpcGroup(OpcDriveACSX80 opcDrive) => opcDrive.OpcGroups;

        /// <summary>Bricht das Auslesen der Fehler- und Ereignisdaten ab.</summary>
        public void CancelReadFaultAndEventLog() => isReadLogCanceled = true;

        /// <summary>Löst den Befehl für den "Auslauf bis Stillstand" aus.</summary>
        public override void CoastStop() => base.CoastStop();

        /// <summary>Benachrichtigt die Parameterquelle über eine Änderung des Verbindungsstatus.</summary>
        /// <param name="connectionStatus">Zeigt an, ob die Kommunikation mit dem Drive besteht oder nicht.</param>
        public override void ConnectionUpdateParameterSource(Boolean connectionStatus)
        {
            IDriveParameterSource Backup;
            ConnectionChangedEventArgs StatusArgs, DriveChangedArgs;
            WaitHandle wh;

            // Bei bestehender Verbindung den Zugriff auf den Umrichter prüfen.
            if (connectionStatus && (server != null))
            {
                try
                {
                    // The cast only checks that the status word arrives as UInt32; the value
                    // itself is dropped. A null read counts as success and triggers no reset.
                    Object Value = server.ReadValue(GetDriveAddress() + CharTable.CE00090C0);
                    if (Value != null) _ = (UInt32)Value;
                }
                catch
                {
                    // Schlägt das Lesen fehl, einen Reset auslösen und erneut lesen.
                    try
                    {
                        // The reset is written only after the first read has thrown. The short
                        // pause gives the drive time before the status word is read again. A
                        // second failure is logged and does not stop the notification below.
                        server.WriteValueOnly(GetDriveAddress() + CharTable.CE000BE00, 1);
                        Thread.Sleep(20);
                        _ = (UInt32)server.ReadValue(GetDriveAddress() + CharTable.CE00090C0);
                    }
                    catch { Logger.Error(CharTable.CE000C11E); }
                }
            }

            // Ohne Parameterquelle gibt es niemanden zu benachrichtigen.
            Backup = driveParameterSource;
            if (Backup == null) return;

            StatusArgs = new ConnectionChangedEventArgs(Name, Channel, DriveNode, connectionStatus, ConnectionEventType.ConnectedStatusChanged);
            if (connectionStatus)
            {
                if (!DriveChanged)
                {
                    // Parameterupdate auslösen und auf den Threadteil warten.
                    wh = HandleParametersChangedNotification();
                    // This blocks the caller until the parameter update finishes, so the source
                    // sees fresh parameters before the connection status arrives.
                    if (wh != null) wh.WaitOne();
                }
                else
                {
                    // Bei geändertem Drive zuerst die wiederhergestellte Verbindung melden.
                    DriveChangedArgs = new ConnectionChangedEventArgs(Name, Channel, DriveNode, true, ConnectionEventType.ParametersChanged);
                    Backup.RaiseConnectionEvent(DriveChangedArgs);
                }
            }

            // Anschließend den aktuellen Verbindungsstatus melden.
            Backup.RaiseConnectionEvent(StatusArgs);
        }

        /// <summary>Übergibt eine Beschreibung, wie das adaptive Programm des Umrichters Logikdaten und Logiksignale liefert.</summary>
        /// <returns>Übergibt das Beschreibungsobjekt für die Bereitstellung von Logikeingängen und Logikausgängen.</returns>
        public override AdaptiveProgram GetAdaptiveProgram() => new OPCx80AdaptiveProgram(this);

        /// <summary>Übergibt den Datenlogger des Umrichters.</summary>
        /// <returns>Übergibt den Verlaufsaufzeichner.</returns>
        public override DataLogger GetDataLogger() => new OPCx80DataLogger(this);
    }
}
