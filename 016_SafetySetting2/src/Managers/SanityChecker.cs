/*
 * Compiles a checker script into a cached DLL and runs it on a background thread against the view
 * model's parameters, collecting the resulting messages in a shared error list. Scripts arrive in
 * one of two ways: as a UFF buffer through LoadFromBuffer, or from a text file in the working
 * folder through BuildSanityOffline. Both hand the text to BuildSanity, which clears the errors,
 * picks the DLL path and compiles only when that file is absent. Execute(bool) starts the worker
 * thread and sets the flag that lets it run; the worker loads the DLL whenever the path changes
 * and otherwise runs it about every five seconds, feeding each returned string through AddError
 * and raising UpdateUIRequestEvent. All list access goes through sanityCheckLock, and Dispose
 * signals the loop to stop and drops the collaborators.
 */
namespace SafetySetting2.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows;

    using Core.Lib.Events;
    using Core.Lib.Interface;

    using Models;

    using SafetySetting2.Interfaces;

    using UffTool.UffSections;

    /// <summary>
    /// Owns one worker thread created in the constructor; after Dispose, Execute(bool) returns at
    /// once because the thread reference is null.
    /// </summary>
    public sealed class SanityChecker : IDisposable
    {
        #region Fields

        /// <summary>
        /// The groups and names.
        /// </summary>
        private readonly Dictionary<int, string> groupsAndNames;

        /// <summary>
        /// The sanity errors.
        /// </summary>
        private readonly List<SanityErrorItem> sanityErrors;

        /// <summary>
        /// The _sanity check lock.
        /// </summary>
        private object sanityCheckLock;

        /// <summary>
        /// The The state of the sanity check (e.g. running, stopped, idle etc.).
        /// </summary>
        private SanityCheckState sanityCheckState;

        /// <summary>
        /// The localization provider.
        /// </summary>
        private ILocalizationProvider localizationProvider;

        /// <summary>
        /// The logger.
        /// </summary>
        private ICustomLogger logger;

        /// <summary>
        /// The message window provider.
        /// </summary>
        private IMessageWindowProvider messageWindowProvider;

        /// <summary>
        /// The model.
        /// </summary>
        private ISafetySettingsViewModel model;

        /// <summary>
        /// The script.
        /// </summary>
        private string script; 

        /// <summary>
        /// The use script.
        /// </summary>
        private bool useScript;

        /// <summary>
        /// The main thread.
        /// </summary>
        private Thread mainThread;

        /// <summary>
        /// The buffer.
        /// </summary>
        private byte[] buffer;
        
        /// <summary>
        /// The update ui request event.
        /// </summary>
        private EventHandler updateUIRequestEvent;

        /// <summary>
        /// The _terminate flag.
        /// </summary>
        private bool terminateFlag;

        /// <summary>
        /// The _execute.
        /// </summary>
        private bool execute; 
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SanityChecker"/> class.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="logger">
        /// The logger.
        /// </param>
        /// <param name="localizationProvider">
        /// The localization provider.
        /// </param>
        /// <param name="messageWindowProvider">
        /// The message window provider.
        /// </param>
        public SanityChecker(ISafetySettingsViewModel model, ICustomLogger logger, ILocalizationProvider localizationProvider, IMessageWindowProvider messageWindowProvider)
        {
            // Maps a group number to a display name for AddError. GroupsAndNames returns this same
            // instance, so callers fill it in place, and Dispose clears it.
            this.groupsAndNames = new Dictionary<int, string>();
            this.sanityErrors = new List<SanityErrorItem>();
            // Guards sanityErrors. AddError, UpdateParamIndex and the SanityErrors getter all lock
            // on it, because the worker thread and callers use the list at the same time.
            this.sanityCheckLock = new object();
            // Stays empty until BuildSanity sets the DLL path. The worker compares it with the
            // last path it loaded, so the first build always counts as a change.
            this.script = string.Empty;
            this.messageWindowProvider = messageWindowProvider;
            this.localizationProvider = localizationProvider;
            // The handler is removed again in Dispose, so the provider keeps no reference to this
            // instance afterwards.
            this.localizationProvider.LanguageChanging += this.LocalizationProviderOnLanguageChanging;
            this.model = model;
            this.logger = logger;
            // Created but not started; Execute(bool) starts it. As a background thread it does not
            // keep the process alive.
            this.mainThread = new Thread(this.Execute) { Name = "Sanity Check Thread", IsBackground = true };
            // Both flags start false, so once started the loop idles until Execute(true) and keeps
            // going until TerminateThreads.
            this.ExecuteFlag = false;
            this.TerminateFlag = false;
        }

        #endregion

        #region Public Events

        /// <summary>
        /// The update ui request event.
        /// </summary>
        public event EventHandler UpdateUIRequestEvent
        {
            // Lock-free subscription: it reads the current delegate, builds the combined one and
            // swaps it in only if no other thread changed the field in the meantime. If it lost
            // that race, the loop retries with the value CompareExchange returned.
            add
            {
                EventHandler updateUiRequestEvent;
                var updateUiRequestEvent2 = this.updateUIRequestEvent;
                do
                {
                    updateUiRequestEvent = updateUiRequestEvent2;
                    var updateUiRequestEvent3 = (EventHandler)Delegate.Combine(updateUiRequestEvent, value);
                    updateUiRequestEvent2 = Interlocked.CompareExchange(ref this.updateUIRequestEvent, updateUiRequestEvent3, updateUiRequestEvent);
                }
                while (updateUiRequestEvent2 != updateUiRequestEvent);
            }

            // Uses the same compare-and-swap retry as add, but removes the handler; removing one
            // that was never subscribed leaves the delegate unchanged.
            remove
            {
                EventHandler updateUiRequestEvent;
                var updateUiRequestEvent2 = this.updateUIRequestEvent;
                do
                {
                    updateUiRequestEvent = updateUiRequestEvent2;
                    var updateUiRequestEvent3 = (EventHandler)Delegate.Remove(updateUiRequestEvent, value);
                    updateUiRequestEvent2 = Interlocked.CompareExchange(ref this.updateUIRequestEvent, updateUiRequestEvent3, updateUiRequestEvent);
                }
                while (updateUiRequestEvent2 != updateUiRequestEvent);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the groups and names.
        /// </summary>
        public Dictionary<int, string> GroupsAndNames
        {
            get
            {
                return this.groupsAndNames;
            }
        }

        /// <summary>
        /// Gets the sanity errors.
        /// </summary>
        public List<SanityErrorItem> SanityErrors
        {
            get
            {
                // Returns the live list rather than a copy.
                lock (this.sanityCheckLock)
                {
                    return this.sanityErrors;
                }
            }

            private set
            {
                lock (this.sanityCheckLock)
                {
                    this.sanityCheckLock = value;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Terminate signal that the worker loop checks after each 100 ms sleep; TerminateThreads
        /// sets it.
        /// </summary>
        private bool TerminateFlag
        {
            get
            {
                return this.terminateFlag;
            }

            set
            {
                this.terminateFlag = value;
            }
        }

        /// <summary>
        /// Set by Execute(bool) and cleared by TerminateThreads and Dispose. The worker runs or
        /// loads the script only while it is true.
        /// </summary>
        private bool ExecuteFlag
        {
            get
            {
                return this.execute;
            }

            set
            {
                this.execute = value;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Add error to sanity check error list.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        public void AddError(string message)
        {
            // A null or empty message is replaced by a fixed Error entry, so the list never gets a
            // blank item.
            if (string.IsNullOrEmpty(message))
            {
                lock (this.sanityCheckLock)
                {
                    this.SanityErrors.Add(new SanityErrorItem { Message = "Empty sanity check message.", MessageType = SanityChecMessageType.Error });
                }

                return;
            }

            // A message without both brackets is stored unchanged as a Generic item. The parsing
            // below replaces result only when it finishes without throwing.
            string result = message;
            var msgType = SanityChecMessageType.Generic;

            try
            {
                // Tagged messages look like <Node:3><Group:5.2><Parameter Group ID:7.1>. Splitting
                // on both brackets gives the tag texts with empty strings between them, and the
                // loop skips the empty ones.
                if (message.Contains('<') && message.Contains('>'))
                {
                    char[] chars = { '<', '>' };
                    var parts = message.Split(chars);

                    var result1 = new StringBuilder();
                    string nodeString = string.Empty;
                    string nodeName = string.Empty;
                    string groupName = string.Empty;
                    string groupID = string.Empty;
                    string value = string.Empty;
                    foreach (var part in parts)
                    {
                        if (!string.IsNullOrEmpty(part))
                        {
                            if (part.Contains("Node"))
                            {
                                // Only the text between the first and second colon is used. A
                                // non-numeric or out-of-range node number throws and lands in the
                                // outer catch; for Node:3, GetCanForHumanShort(3) gives Brake.
                                var subs = part.Split(':');
                                if (subs.Length > 1)
                                {
                                    var canId = Convert.ToUInt16(subs[1]);
                                    nodeString = this.GetCanForHumanShort(canId);
                                }
                            }
                            else if (part.Contains("Group") && !part.Contains("Parameter Group ID") && !part.Contains("Group NAME"))
                            {
                                // Plain Group tags fill nodeName; the test above excludes the two
                                // longer tags that also contain Group. For Group:5.2 with 5 mapped
                                // to Pump, nodeName becomes Pump.2. An unmapped 5, or a value
                                // without a dot, keeps 5.2 as written.
                                var subs = part.Split(':');
                                if (subs.Length > 1)
                                {
                                    var ids = subs[1].Split('.');
                                    if (ids.Length > 1)
                                    {
                                        // A non-numeric prefix is logged and falls back to the raw
                                        // text, so one bad number does not abandon the whole
                                        // message.
                                        try
                                        {
                                            var id = Convert.ToInt32(ids[0]);
                                            if (this.groupsAndNames.ContainsKey(id))
                                            {
                                                nodeName = this.groupsAndNames[id] + "." + ids[1];
                                            }
                                            else
                                            {
                                                nodeName = subs[1];
                                            }
                                        }
                                        catch
                                        {
                                            this.logger.Error("Failed to create sanity error message with Node name");
                                            nodeName = subs[1];
                                        }
                                    }
                                    else
                                    {
                                        nodeName = subs[1];
                                    }
                                }
                            }
                            else if (part.Contains("Parameter Group ID"))
                            {
                                // Parameter Group ID tags are resolved the same way as Group tags,
                                // but into groupName.
                                var subs = part.Split(':');
                                if (subs.Length > 1)
                                {
                                    var ids = subs[1].Split('.');
                                    if (ids.Length > 1)
                                    {
                                        try
                                        {
                                            var id = Convert.ToInt32(ids[0]);
                                            if (this.groupsAndNames.ContainsKey(id))
                                            {
                                                groupName = this.groupsAndNames[id] + "." + ids[1];
                                            }
                                            else
                                            {
                                                groupName = subs[1];
                                            }
                                        }
                                        catch
                                        {
                                            this.logger.Error("Failed to create sanity error message with Node name");
                                            groupName = subs[1];
                                        }
                                    }
                                    else
                                    {
                                        groupName = subs[1];
                                    }
                                }
                            }
                            else if (part.Contains("Group NAME"))
                            {
                                // Group NAME text is copied into groupID as written, with no
                                // lookup.
                                var subs = part.Split(':');
                                if (subs.Length > 1)
                                {
                                    groupID = subs[1];
                                }
                            }
                            else if (part.Contains("Value"))
                            {
                                // Value text is copied as written.
                                var subs = part.Split(':');
                                if (subs.Length > 1)
                                {
                                    value = subs[1];
                                }
                            }
                        }
                    }

                    // The layout is chosen from the whole message, not from which tags parsed.
                    // Because Parameter Group ID and Group NAME both contain Group, these branches
                    // only need a Node tag plus one of them. The example above, with 7 unmapped,
                    // gives Pump.2:Brake:7.1.
                    if (message.Contains("Node") && message.Contains("Group") && message.Contains("Parameter Group ID"))
                    {
                        result1.Append(nodeName);
                        result1.Append(":");
                        result1.Append(nodeString);
                        result1.Append(":");
                        result1.Append(groupName);
                    }
                    else if (message.Contains("Node") && message.Contains("Group") && message.Contains("Group NAME"))
                    {
                        result1.Append(nodeName);
                        result1.Append(":");
                        result1.Append(nodeString);
                        result1.Append(":");
                        result1.Append(groupID);
                    }
                    else if (message.Contains("Node") && message.Contains("Value"))
                    {
                        // Node plus Value gives just the node label and the value, for example
                        // Brake:12.
                        result1.Append(nodeString);
                        result1.Append(":");
                        result1.Append(value);
                    }
                    else
                    {
                        // Any other mix of tags writes all five fields, leaving empty slots
                        // between colons for tags that were absent.
                        result1.Append(nodeString);
                        result1.Append(":");
                        result1.Append(nodeName);
                        result1.Append(":");
                        result1.Append(groupName);
                        result1.Append(":");
                        result1.Append(groupID);
                        result1.Append(":");
                        result1.Append(value);
                    }

                    // Any Node tag makes the item an Error; otherwise a Group NAME tag makes it a
                    // Value. Tagged messages with neither stay Generic.
                    if (message.Contains("Node"))
                    {
                        msgType = SanityChecMessageType.Error;
                    }
                    else if (message.Contains("Group NAME"))
                    {
                        msgType = SanityChecMessageType.Value;
                    }

                    result = result1.ToString();
                }
            }
            catch
            {
                // Any parse failure keeps the original text. msgType is still Generic here,
                // because it is only set after the loop completes.
                result = message;
            }

            // The SanityErrors getter takes the same lock again; Monitor locks are re-entrant on
            // the same thread, so the nested lock does not block.
            lock (this.sanityCheckLock)
            {
                this.SanityErrors.Add(new SanityErrorItem { Message = result, MessageType = msgType });
            }
        }

        /// <summary>
        /// The build sanity offline.
        /// </summary>
        public void BuildSanityOffline()
        {
            // Deleting the previously built DLL forces BuildSanity to recompile, because it reuses
            // any existing file with the same name. A failed delete is only logged.
            if (!string.IsNullOrEmpty(this.script) && File.Exists(this.script))
            {
                try
                {
                    File.Delete(this.script);
                }
                catch (Exception e)
                {
                    this.logger.Error("Failed to delete Sanity Checker file :" + this.script + " exception: " + e.Message);
                }
            }

            string workingFolder = string.Empty;
            workingFolder = Utils.GetSSWorkingFolder();
            string folder = string.Empty;
            DirectoryInfo dir = null;
            StreamReader fileReader;

            try
            {
                folder = workingFolder;
                // CreateDirectory returns the existing directory when it is already there, so this
                // fails only for an unusable path. In that case the exception text is added,
                // followed by the Sanity_WorkingFolder entry below.
                dir = Directory.CreateDirectory(folder);
            }
            catch (Exception e)
            {
                this.AddError(e.Message);
            }

            if (string.IsNullOrEmpty(folder) || dir == null)
            {
                this.AddError("Sanity_WorkingFolder");
                return;
            }

            try
            {
                // The file name is appended directly, so the working folder string has to end with
                // a path separator.
                fileReader = new StreamReader(workingFolder + "SSScriptBuffer.txt");
            }
            catch
            {
                // A missing or unreadable file shows a dialog instead of adding to the error list,
                // and nothing is built.
                this.messageWindowProvider.ShowDialog("Sanity_ReadingScriptError");
                return;
            }

            // BuildSanity runs while the reader is still open; the reader is closed only after it
            // returns.
            var fileContent = fileReader.ReadToEnd();
            this.BuildSanity(fileContent);
            fileReader.Close();
        }

        /// <summary>
        /// Dispose all active objects.
        /// </summary>
        public void Dispose()
        {
            if (this.localizationProvider != null)
            {
                this.localizationProvider.LanguageChanging -= this.LocalizationProviderOnLanguageChanging;
            }

            this.localizationProvider = null;

            // The provider is disposed through a direct cast, so it has to implement IDisposable.
            if (this.messageWindowProvider != null)
            {
                ((IDisposable)this.messageWindowProvider).Dispose();
            }

            this.messageWindowProvider = null;
            // Clearing the event before signalling the worker stops later passes from raising it
            // to old subscribers.
            this.updateUIRequestEvent = null;
            // TerminateThreads only signals the loop and does not wait for the worker thread to
            // exit.
            this.TerminateThreads();
            this.mainThread = null;
            this.logger = null;
            this.model = null;
            this.groupsAndNames.Clear();
            this.ExecuteFlag = false;
        }

        /// <summary>
        /// The execute thread.
        /// </summary>
        /// <param name="execute">
        /// The execute.
        /// </param>
        public void Execute(bool execute)
        {
            // After Dispose the thread reference is null, so the call does nothing.
            if (this.mainThread == null)
            {
                return;
            }

            // Thread.Start on a thread that has already finished throws ThreadStateException. That
            // is caught below, logged, and leaves ExecuteFlag false.
            try
            {
                // If the thread isn't alive start it!
                if (this.mainThread.IsAlive == false)
                {
                    this.mainThread.Start();
                }
            }
            catch (Exception ex)
            {
                this.logger.Error("Failed to start main thread during Execute call Exception: " + ex.Message);
                this.ExecuteFlag = false;
                return;
            }

            // Execution is only allowed to be set after the thread has been started.
            this.ExecuteFlag = execute;
        }

        /// <summary>
        /// The load from buffer.
        /// </summary>
        /// <param name="buffer">
        /// The buffer.
        /// </param>
        /// <returns>
        /// The load from buffer.
        /// </returns>
        public bool LoadFromBuffer(byte[] buffer)
        {
            // A null or empty buffer clears the stored buffer and returns false. Any other buffer
            // is kept and returns true even when parsing fails; those failures are recorded in the
            // error list.
            if (buffer != null && buffer.Length != 0)
            {
                this.buffer = buffer;
                var mStream = new MemoryStream(this.buffer);

                try
                {
                    var cot = new UffContainer();
                    mStream.Seek(0, SeekOrigin.Begin);

                    try
                    {
                        // Only UffEndAndNonUffData sections are used; their UncompressedPayload
                        // bytes are decoded as UTF-8 script text.
                        var sections = cot.DeSerialize(mStream, false);

                        foreach (var section in sections)
                        {
                            if (section is UffEndAndNonUffData)
                            {
                                var uffSection = section as UffEndAndNonUffData;
                                if (uffSection != null)
                                {
                                    try
                                    {
                                        // Each matching section goes through BuildSanity, which
                                        // clears the error list and overwrites the script path.
                                        // With several such sections, only the last one's errors
                                        // and DLL remain.
                                        this.BuildSanity(Encoding.UTF8.GetString(uffSection.UncompressedPayload.ToArray()));
                                    }
                                    catch (Exception e)
                                    {
                                        this.logger.Error("Sanity Checker Failed when loading from UFF Buffer, Exception: " + e.Message);
                                        this.AddError("Checker Script contents are invalid.");
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception er)
                    {
                        this.logger.Error("Sanity Checker Failed when deserialising buffer, Exception: " + er.Message);
                        this.AddError("Checker Script contents are invalid.");
                    }
                }
                finally
                {
                    if (mStream != null)
                    {
                        mStream.Dispose();
                    }
                }
            }
            else
            {
                this.buffer = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// The make checker ready if possible.
        /// </summary>
        /// <returns>
        /// Return the message from the state of the thread.
        /// </returns>
        public string MakeCheckerReadyIfPossible()
        {
            // A stopped worker never becomes Ready again, so its translated message is returned at
            // once.
            if (this.sanityCheckState == SanityCheckState.Stopped)
            {
                return this.localizationProvider.GetTranslation("ThreadMsg_Stopped");
            }

            if (this.sanityCheckState == SanityCheckState.Ready)
            {
                return string.Empty;
            }

            // Polls every 100 ms for up to 100 rounds, about ten seconds, blocking the calling
            // thread. An empty result means Ready was seen; a timeout returns the translated
            // failure message.
            uint timer = 0;
            while (this.sanityCheckState != SanityCheckState.Ready && timer < 100)
            {
                Thread.Sleep(100);
                timer += 1;
            }

            if (timer >= 100)
            {
                return this.localizationProvider.GetTranslation("ThreadMsg_FailForcingRdy");
            }

            return string.Empty;
        }

        /// <summary>
        /// The get script buffer.
        /// </summary>
        /// <returns>
        /// The <see cref="byte[]"/>.
        /// </returns>
        internal byte[] GetScriptBuffer()
        {
            // Returns the array LoadFromBuffer stored, not a copy. It is null before any load and
            // after an empty one.
            return this.buffer;
        }

        /// <summary>
        /// Turns script text into a compiled DLL in the working folder and sets script and
        /// useScript for the worker loop. The DLL name combines the script's hash in hex with the
        /// model's channel and node, so an existing file for the same text, channel and node is
        /// reused without compiling.
        /// </summary>
        private void BuildSanity(string a)
        {
            // Clears earlier errors first, so afterwards the list holds only this build's
            // problems.
            this.UpdateParamIndex();

            if (a == null)
            {
                this.AddError("No checker script was provided.");
                return;
            }

            string workingFolder = string.Empty;
            workingFolder = Utils.GetSSWorkingFolder();
            string scriptFile = string.Empty;
            DirectoryInfo dir = null;
             
            try 
            {
                scriptFile = workingFolder;
                // The same working-folder check as BuildSanityOffline; failure adds the exception
                // text and then Sanity_WorkingFolder.
                dir = Directory.CreateDirectory(scriptFile);
            }
            catch (Exception e)
            {
                this.AddError(e.Message);
            }

            if (string.IsNullOrEmpty(scriptFile) || dir == null)
            {
                this.AddError("Sanity_WorkingFolder");
                return;
            }

            SanityCheck sanityCheck = new SanityCheck { Script = a.ToString() };
            // With a hash of 0x1A2B, channel 2 and node 5, the path becomes the working folder
            // followed by 1A2B_2_5_.dll.
            var hash = sanityCheck.Script.GetHashCode();

            var sb = new StringBuilder();
            sb.Append(hash.ToString("X"));
            sb.Append("_");
            sb.Append(this.model.Channel);
            sb.Append("_");
            sb.Append(this.model.Node);
            sb.Append("_");
            sb.Append(".dll");
            scriptFile = scriptFile + sb.ToString();

            this.script = scriptFile;

            // An existing file is taken as the compiled output of this script and used without
            // rebuilding.
            if (File.Exists(scriptFile))
            {
                this.useScript = true;
                return;
            }

            var compiler = new ScriptCompiler { Source = sanityCheck.ScriptToCompile() };
            // BuildSource returns the compiler messages; an empty list means the DLL was written
            // and can be loaded.
            var er = compiler.BuildSource(scriptFile);
            if (er.Count <= 0)
            {
                this.useScript = true;
                return;
            }

            // With useScript false the worker runs no passes. Each compiler message becomes its
            // own error entry, while script still holds the path of the unbuilt DLL.
            this.useScript = false;
            foreach (var error in er)
            {
                this.AddError(error);
            }
        }

        /// <summary>
        /// Clears the error list under sanityCheckLock. Monitor.Enter with lockTaken makes Exit run
        /// only if the lock was actually acquired.
        /// </summary>
        private void UpdateParamIndex()
        {
            object key = this.sanityCheckLock;
            var lockTaken = false;
            try
            {
                Monitor.Enter(key, ref lockTaken);

                this.SanityErrors.Clear();
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(key);
                }
            }
        }

        /// <summary>
        /// Maps a node number to the label placed in AddError output. Numbers other than 0 to 12,
        /// 100 and 101 give an empty string, which leaves a blank slot between colons.
        /// </summary>
        private string GetCanForHumanShort(ushort id)
        {
            var result = string.Empty;
            switch (id)
            {
                case 101:
                    result = "Smartstart CANbus node";
                    break;
                case 100:
                    result = "Host node";
                    break;
                case 12:
                    result = "Computer LINE";
                    break;
                case 11:
                    result = "Node 11";
                    break;
                case 10:
                    result = "Cab controls";
                    break;
                case 9:
                    result = "Node 9";
                    break;
                case 8:
                    result = "Node 8";
                    break;
                case 7:
                    result = "Doors";
                    break;
                case 6:
                    result = "APC signalling CAN";
                    break;
                case 5:
                    result = "Seat control";
                    break;
                case 4:
                    result = "TCMS";
                    break;
                case 3:
                    result = "Brake";
                    break;
                case 2:
                    result = "Train access";
                    break;
                case 1:
                    result = "Propulsion";
                    break;
                case 0:
                    result = "VDU";
                    break;
                default:
                    result = string.Empty;
                    break;
            }

            return result;
        }

        private void LocalizationProviderOnLanguageChanging(object sender, LanguageChangedEventArgs languageChangedEventArgs)
        {
        }

        /// <summary>
        /// Clears ExecuteFlag first so a pass that has not started yet skips the script, waits 10
        /// ms, then sets TerminateFlag. The loop sees it after its current sleep and marks the
        /// state Stopped.
        /// </summary>
        private void TerminateThreads()
        {
            this.ExecuteFlag = false;
            Thread.Sleep(10);
            this.TerminateFlag = true;
        }

        /// <summary>
        /// Worker loop. It marks the state Idle and then, every 100 ms, checks whether more than
        /// 5000 ms have passed since the last due pass; the first iteration always counts as due. A
        /// due pass with ExecuteFlag set clears the errors and either loads a newly built DLL or
        /// runs the loaded one. Every due pass ends by setting Ready.
        /// </summary>
        private void Execute()
        {
            var executer = new ScriptExecutor();
            var lastScript = string.Empty;
            long refreshInterval = 5000;
            var watch = new Stopwatch();
            watch.Start();
            bool runCheck = true;

            // Build errors are cleared only when a usable script exists, so compile errors stay
            // visible otherwise.
            if (this.useScript)
            {
                this.UpdateParamIndex();
            }

            this.sanityCheckState = SanityCheckState.Idle;

            while (this.TerminateFlag == false)
            {
                // While no usable build exists this blocks every pass. The stopwatch keeps
                // counting, so once useScript turns true a pass runs on the next iteration if 5000
                // ms have already passed.
                if (!this.useScript)
                {
                    runCheck = false;
                }

                if (runCheck)
                {
                    // Restarting here times the interval from the start of each due pass, whether
                    // or not ExecuteFlag lets it do any work.
                    watch.Restart();

                    if (this.ExecuteFlag)
                    {
                        this.sanityCheckState = SanityCheckState.Running;
                        this.UpdateParamIndex();

                        // A changed path, including the first one since lastScript starts empty,
                        // only loads the DLL. The script first runs on the next due pass, about
                        // five seconds later. A non-blank status string reports a load problem.
                        if (this.script != lastScript)
                        {
                            string status = executer.InitialiseScript(this.script);
                            if (!string.IsNullOrWhiteSpace(status))
                            {
                                this.AddError(status);
                            }

                            lastScript = this.script;
                        }
                        else
                        {
                            // Runs the script on a list built from the model's parameters. Each
                            // returned string is parsed by AddError, and subscribers are told to
                            // refresh only after all results are added.
                            foreach (var s in executer.RunScript(this.model.Parameters.ToList()))
                            {
                                this.AddError(s);
                            }

                            // Copying the delegate to a local stops a concurrent unsubscribe or
                            // Dispose from nulling it between the check and the call.
                            EventHandler handler = this.updateUIRequestEvent;
                            if (handler != null)
                            {
                                handler(this, EventArgs.Empty);
                            }
                        }
                    }

                    // Ready is set after every due pass, even when ExecuteFlag was false;
                    // MakeCheckerReadyIfPossible waits for this state.
                    this.sanityCheckState = SanityCheckState.Ready;
                }

                Thread.Sleep(100);
                // Checked only after each 100 ms sleep, so a new pass starts slightly over five
                // seconds after the previous one began.
                runCheck = watch.ElapsedMilliseconds > refreshInterval;
            }

            // Set once the terminate signal is seen; from then on MakeCheckerReadyIfPossible
            // returns the stopped message instead of waiting.
            this.sanityCheckState = SanityCheckState.Stopped;
        }
        #endregion
    }
}
