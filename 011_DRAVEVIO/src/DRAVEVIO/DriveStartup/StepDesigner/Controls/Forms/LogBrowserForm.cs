/*
 * Shows log4net output in a read-only text box. SetLogAppender points the DelegateAppender's
 * callback at AddStatus, which queues each message. A low-priority background thread started from
 * StartLogging drains the queue and hands each append to the GUI thread. Messages queue from
 * construction onward, but no worker runs until Start sets _isLogging; Stop or disposal of the
 * text box aborts a running worker.
 */
using DRAVEVIO.Configuration.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using log4net;
using log4net.Appender;
using log4net.Config;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Resources;
using DRAVEVIO.DriveStartup.Services.Api;
using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.StepDesigner.Controls.Forms
{
  public partial class LogBrowserForm : ScalableForm, IComponentTextInitialization
  {
    private static readonly ILog Logger = LogManager.GetLogger("LogBrowserForm");
    /// <summary>
    /// Synchronized because AddStatus can run on any logging thread while the worker dequeues.
    /// </summary>
    private readonly Queue _logData = Queue.Synchronized(new Queue());
    private bool _isLogging;
    private Thread _uiThread;
    private readonly object _threadLock = new object();

    public LogBrowserForm(ApplicationLanguageChangedEvent applicationLanguageChangedEvent)
    {
      InitializeComponent();
      InitializeComponentText();
      SetLogAppender();
      CreateLoggingThread();
      applicationLanguageChangedEvent.Subscribe(ApplicationLanguageChanged, ThreadOption.UIThread, true);
      logTxtBox.Disposed += LogTxtBoxDisposed;
    }

    private void LogTxtBoxDisposed(object sender, EventArgs e)
    {
      StopLogging();
    }

    /// <summary>
    /// Messages are enqueued even while logging is off, so everything logged before Start is shown
    /// once Start runs.
    /// </summary>
    public void AddStatus(string message)
    {
      _logData.Enqueue(message);
      StartLogging();
    }

    #region Public Methods

    public void InitializeComponentText()
    {
      if (IsDisposed)
      {
        return;
      }
      Text = Translator.Translate(LangResource.LogBrowserForm_Text);
      clearLogToolStripMenuItem.Text = Translator.Translate(LangResource.ClearLogMenuItemTitle);
    }

    public void Start()
    {
      _isLogging = true;
      StartLogging();
    }

    public void Stop()
    {
      _isLogging = false;
      StopLogging();
    }

    #endregion

    /// <summary>
    /// Refreshes this form's texts, then those of every nested control that supports text
    /// initialization.
    /// </summary>
    private void ApplicationLanguageChanged(ApplicationLanguageChangedEventArgument e)
    {
      InitializeComponentText();
      foreach (IComponentTextInitialization textInitializationControl in this.GetAllSubControls<IComponentTextInitialization>())
      {
        textInitializationControl.InitializeComponentText();
      }
    }

    private void ClearLogToolStripMenuItemClick(object sender, EventArgs e)
    {
      logTxtBox.Clear();
    }

    #region Private Members

    /// <summary>
    /// Runs once per thread start: it empties the queue and then returns, so a later message needs
    /// a new thread. Appends are posted with BeginInvoke so the worker never waits on the GUI.
    /// </summary>
    private void _UpdateStatus(object data)
    {
      StopToken args = data as StopToken;
      if (args == null)
      { return; }
      if (!args.ShouldStop)
      {
        if (_logData.Count > 0)
        {
          do
          {
            string message = (string)_logData.Dequeue();
            this.BeginInvokeOnGui(() =>
            {
              logTxtBox.AppendText(message);
            });
          }
          while (_logData.Count > 0);
        }
      }
    }

    private void SetLogAppender()
    {
      var repo = Logger.Logger.Repository;
      bool doLog = false;
      // If log4net is not yet configured, it loads the application configuration file before the
      // appenders are read.
      if (repo.Configured == false)
      {
        XmlConfigurator.Configure();
        logTxtBox.AppendText("Logging configuration was loaded from the application configuration file.");
      }
      var appenders = repo.GetAppenders();
      for (int i = 0; i < appenders.Length; i++)
      {
        if (appenders[i] is DelegateAppender)
        {
          // LogTextMethod is set through the type, so a later instance of this form replaces the
          // callback. Only the first DelegateAppender found counts.
          DelegateAppender.LogTextMethod = new LogTextAppend(AddStatus);
          doLog = true;
          break;
        }
      }
      if (!doLog)
      {
        logTxtBox.AppendText(LangResource.LogBrowserViewNotUsed);
      }
    }

    private void CreateLoggingThread()
    {
      // Any running worker is aborted before its reference is replaced.
      StopLogging();
      _uiThread = new Thread(new ParameterizedThreadStart(_UpdateStatus))
      {
        IsBackground = true,
        Priority = ThreadPriority.Lowest
      };
    }

    private void StartLogging()
    {
      if (!_isLogging)
      {
        return;
      }
      // When no thread exists yet, one is created but not started; queued messages wait for the
      // next AddStatus or Start.
      if (_uiThread == null)
      {
        CreateLoggingThread();
        return;
      }
      lock (_threadLock)
      {
        // A live worker is still draining the queue, so a second one is not started.
        if (_uiThread.IsAlive)
        {
          return;
        }
        // A finished Thread cannot be started again, so a fresh one is built for each run.
        CreateLoggingThread();
        _uiThread.Start(new StopToken { ShouldStop = false });
      }
    }

    private void StopLogging()
    {
      if (_uiThread != null && _uiThread.IsAlive)
      {
        _uiThread.Abort(new StopToken { ShouldStop = true });
      }
    }

    #endregion

    #region Nested type: StopToken

    /// <summary>
    /// Passed as the thread parameter; _UpdateStatus drains only when it gets a token whose
    /// ShouldStop is false.
    /// </summary>
    private class StopToken
    {
      private bool _shouldStop;

      public bool ShouldStop
      {
        get { return _shouldStop; }
        set { _shouldStop = value; }
      }
    }

    #endregion
  }
}
