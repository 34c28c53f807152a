using ActiproSoftware.Windows.Input;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.ViewModel;
using Core.Radius.RadiusLogon.Views;
using Core.UserAuthentication;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Radius.RadiusLogon.ViewModels
{
  public partial class RadiusLogOnViewModel : BaseViewModel, IRadiusLogOnViewModel
  {
    # region Private members

    /// <summary>
    /// Backing field for property LogOnErrorDescription
    /// </summary>
    private string logOnErrorDescription = null;

    /// <summary>
    /// Backing field for property Username
    /// </summary>
    private string username = null;

    /// <summary>
    /// Backing field for property Password
    /// </summary>
    private SecureString password;

    /// <summary>
    /// Backing field for the property IsLogOnProcessing
    /// </summary>
    private bool isLogOnProcessing = false;

    /// <summary>
    /// Backing field for the event OnCancelPress
    /// </summary>
    private EventHandler<EventArgs> cancelPress;

    /// <summary>
    /// Backing field for the event OnUserAuthenticated
    /// </summary>
    private EventHandler<UserCredentialsInputViewClosedEventArgs> userAuthenticated;

    /// <summary>
    /// Backing field for the property UserAuthenticator
    /// </summary>
    private IUserAuthenticationLogOn authenticator;

    /// <summary>
    /// Internal logger
    /// </summary>
    private readonly ICustomLogger logger;

    /// <summary>
    /// The dispatcher proxy to use.
    /// </summary>
    private readonly IDispatcherProxy dispatcherProxy;

    /// <summary>
    /// Cancellation token for the background threads doing the logging on
    /// </summary>
    private CancellationTokenSource authProcCancellationToken = new CancellationTokenSource();

    /// <summary>
    /// Indicates if the instance was already disposed.
    /// </summary>
    private bool isDisposed;

    /// <summary>
    /// The access to the localization provider
    /// </summary>
    private readonly ILocalizationProvider localizationProvider;

    /// <summary>
    /// Access to the gui
    /// </summary>
    private IRadiusLogOnView userInputView;

    /// <summary>
    /// The command used to close the view.
    /// </summary>
    private readonly DelegateCommand<object> cancelCommand;

    /// <summary>
    /// The command to start the log in.
    /// </summary>
    private readonly DelegateCommand<object> startLogOnCommand;

    /// <summary>
    /// The max length of the username.
    /// </summary>
    private int usernameMaxLength = 50;

    /// <summary>
    /// The max length of the password.
    /// </summary>
    private int passwordMaxLength = 50;


    # endregion Private members


    # region Public events

    /// <summary>
    /// The event handler called when the cancellation of the logging in is
    /// requested by the user.
    /// </summary>
    public event EventHandler<EventArgs> OnCancelPress
    {
      add
      {
        this.cancelPress += value;
      }
      remove
      {
        this.cancelPress -= value;
      }
    }

    /// <summary>
    /// The event handler called whenever a user (re)authentication has finished.
    /// </summary>
    public event EventHandler<UserCredentialsInputViewClosedEventArgs> OnUserAuthenticated
    {
      add
      {
        this.userAuthenticated += value;
      }
      remove
      {
        this.userAuthenticated -= value;
      }
    }


    # endregion Public events

    #region Public Properties

    /// <summary>
    /// Access to the log on service
    /// </summary>
    public IUserAuthenticationLogOn UserAuthenticator
    {
      get { return this.authenticator; }
      set { this.authenticator = value; }
    }

    /// <summary>
    /// Contructor.
    /// </summary>
    /// <param name="authenticator">Provides the authentication method to be used</param>
    /// <param name="localizationProvider">Provides access to the localization component.</param>
    /// <param name="dispatcherProxy">Proxy to allow executing logic in the UI thread.</param>
    /// <param name="logger">Interface to the logging</param>
    public RadiusLogOnViewModel(IUserAuthenticationLogOn authenticator,
                                         ILocalizationProvider localizationProvider,
                                         IDispatcherProxy dispatcherProxy,
                                         ICustomLogger logger)
    {
      this.UserAuthenticator = authenticator;

      this.localizationProvider = localizationProvider;

      this.dispatcherProxy = dispatcherProxy;

      this.logger = logger;

      // Cancel is always allowed, including while a log on is running.
      this.cancelCommand = new DelegateCommand<object>(this.ExecuteCancel, data => true);

      this.startLogOnCommand = new DelegateCommand<object>(this.ExecuteStartLogOn, this.CanExecuteStartLogOn);
    }


    /// <summary>
    /// The access to the view.
    /// </summary>
    public IRadiusLogOnView View
    {
      get { return this.userInputView; }
      set { this.userInputView = value; }
    }

    /// <summary>
    /// Provides access to the CancelCommand.
    /// </summary>
    public DelegateCommand<object> CancelCommand
    {
      get { return this.cancelCommand; }
    }

    /// <summary>
    /// Gets the command that initiates the logging in.
    /// </summary>
    public DelegateCommand<object> StartLogOnCommand
    {
      get { return this.startLogOnCommand; }
    }

    /// <summary>
    /// Indicates if the user authentication process is currently running.
    /// </summary>
    public bool IsLogOnProcessing
    {
      get
      {
        return this.isLogOnProcessing;
      }
      private set
      {
        if (value != this.isLogOnProcessing)
        {
          this.isLogOnProcessing = value;
          this.NotifyPropertyChanged("IsLogOnProcessing");
        }
      }
    }


    /// <summary>
    /// Indicates if the user authentication can be executed or not.
    /// </summary>
    public bool IsLogOnExecutable
    {
      get
      {
        // True only when a name and a non-empty password are present, no log on is running and an
        // authenticator is set; this backs the start command's CanExecute.
        return !string.IsNullOrEmpty(this.Username) &&
          ((this.Password != null) && (this.Password.Length > 0)) &&
          !this.IsLogOnProcessing &&
          this.UserAuthenticator != null;
      }
    }


    /// <summary>
    /// Gets the main error message.
    /// </summary>
    public string LogOnErrorDescription
    {
      get
      {
        return this.logOnErrorDescription;
      }
      private set
      {
        if (value != this.logOnErrorDescription)
        {
          this.logOnErrorDescription = value;
          this.NotifyPropertyChanged("LogOnErrorDescription");
          // IsLogOnErrorVisible is derived from this text, so both change notifications are raised
          // together.
          this.NotifyPropertyChanged("IsLogOnErrorVisible");
        }
      }
    }


    /// <summary>
    /// Indicates if the error message should be visible or not.
    /// </summary>
    public bool IsLogOnErrorVisible
    {
      get
      {
        // Whitespace-only text counts as no error.
        return !string.IsNullOrWhiteSpace(this.LogOnErrorDescription);
      }
    }


    /// <summary>
    /// Provides the max length for the username
    /// </summary>
    public int UsernameMaxLength
    {
      get
      {
        return usernameMaxLength;
      }
      private set
      {
        usernameMaxLength = value;
      }
    }

    /// <summary>
    /// Provides the max length for the password
    /// </summary>
    public int PasswordMaxLength
    {
      get
      {
        return passwordMaxLength;
      }
      private set
      {
        passwordMaxLength = value;
      }
    }

    /// <summary>
    /// Provides access to the currently stored user name.
    /// </summary>
    public string Username
    {
      get { return this.username; }
      set
      {
        int utf8Bytecount = 0;
        if (value != null)
          utf8Bytecount = GetUtf8ByteCount(value);

        // A null value is ignored and leaves the stored name unchanged, so the name can never be
        // cleared back to null through this setter.
        if (value != this.username && value != null)
        {
          if (utf8Bytecount <= 50)
          {
            this.username = value;
          }
          else
          {
            // A value over 50 UTF-8 bytes is cut to its longest prefix that fits, then recounted
            // so the limit below reflects the stored text rather than the input.
            this.username = GetFirstNumberOfStringBytes(value, 50);
            utf8Bytecount = GetUtf8ByteCount(this.username);
          }
          // The input box limit is counted in characters while the cap is in UTF-8 bytes; each
          // extra byte a character already uses lowers the limit by one. Example: "Müller" is 6
          // characters and 7 bytes, so the limit becomes 50 - (7 - 6) = 49.
          UsernameMaxLength = 50 - (utf8Bytecount - this.username.Length);
          this.NotifyPropertyChanged("UsernameMaxLength");
          // Changing the name can change whether the start command is allowed, so its CanExecute
          // is re-evaluated.
          this.StartLogOnCommand.RaiseCanExecuteChanged();
          this.NotifyPropertyChanged("Username");
        }
      }
    }

    /// <summary>
    /// Provides the last SecureString provided by the user.
    /// </summary>
    public SecureString Password
    {
      get
      {
        return this.password;
      }
      set
      {
        // Null is ignored, so the stored password is never cleared by assigning null.
        if (value == this.password || value == null)
          return;

        int utf8bytecount = GetUtf8ByteCountOfSecureString(value);

        if (utf8bytecount > 50)
        {
          // The password is exposed as a plain string only to cut it to 50 UTF-8 bytes, then
          // wrapped in a new SecureString.
          string str = GetFirstNumberOfStringBytes(GetStringFromSecureString(value), 50);
          this.password = GetSecureStringFromString(str);
          utf8bytecount = GetUtf8ByteCountOfSecureString(this.password);
        }
        else
        {
          this.password = value;
        }
        // Same character-versus-byte limit as for the user name: 50 minus the extra bytes taken by
        // non-ASCII characters in the stored password.
        PasswordMaxLength = 50 - (utf8bytecount - this.password.Length);
        this.NotifyPropertyChanged("PasswordMaxLength");
        this.StartLogOnCommand.RaiseCanExecuteChanged();
        this.NotifyPropertyChanged("Password");
      }
    }


    #endregion Public Properties


    #region Protected Methods

    /// <summary>
    /// Lets the GUI perform the cancellation like closing the view.
    /// </summary>
    public void CancelAndClose()
    {
      // If the user cancels the validation, the authentication process and the GUI are
      // aborted and closed. The process has to be stopped, because otherwise the main-
      // application will run into network timeout.
      this.authProcCancellationToken.Cancel();

      // Listeners are told after the request is cancelled and before the view is closed.
      this.cancelPress?.Invoke(this, new EventArgs());

      this.View?.Close();
    }

    /// <summary>
    /// Executed the user authentication procedure.
    /// </summary>
    protected void ExecuteLogOnProcedure()
    {
      if (this.UserAuthenticator != null)
      {
        // Setting this first disables the start command through IsLogOnExecutable, so a second log
        // on cannot begin while one is running.
        this.IsLogOnProcessing = true;

        this.LogOnErrorDescription = null;

        var authenticationDataProcessTimeoutMs = this.UserAuthenticator.GetAuthenticationProcessTimeout();
        var view = this.View;
        if (view != null)
        {
          // The progress bar runs for the authenticator's own timeout so it ends near when the
          // request would time out.
          view.StartProgressBar(authenticationDataProcessTimeoutMs);
        }

        var taskAuthenticator = this.UserAuthenticator;
        var taskUsername = this.Username;
        // The name, password and authenticator are copied before the task starts so that later
        // edits in the dialog do not change the running request.
        var taskPassword = GetStringFromSecureString(this.Password);

        // Only the token is captured; cancelling the source through CancelAndClose reaches the
        // running request.
        var authProcCancellationToken = this.authProcCancellationToken.Token;
        Task proc = new Task(() =>
        {
          IAuthenticationDataResponse resp = null;
          resp = taskAuthenticator.Authenticate(taskUsername, taskPassword, authProcCancellationToken);
          // The result is handed back on the UI thread because it updates bound properties and the
          // view.
          dispatcherProxy.Invoke(() => this.ExecuteLogOnProcedureFinish(resp));
        });

        proc.Start();
      }
      else
      {
        this.logger.Warn("UserAuthenticationViewModel.ExecuteLogOnProcedure: UserAuthenticator not available");
        // With no authenticator the finish step runs at once with null, which shows the generic
        // error message.
        this.ExecuteLogOnProcedureFinish(null);
      }
    }

    /// <summary>
    /// Executed after the user authentication procedure.
    /// </summary>
    /// <param name="authenticationDataResponse">The data used for the authentication</param>
    protected void ExecuteLogOnProcedureFinish(IAuthenticationDataResponse authenticationDataResponse)
    {
      this.IsLogOnProcessing = false;

      var view = this.View;
      if (view != null)
      {
        view.StopProgressBar();
      }

      // A null response, either from the authenticator or because none was set, is shown as the
      // generic error.
      if (authenticationDataResponse == null)
      {
        this.LogOnErrorDescription = this.localizationProvider.GetTranslation("UserAuthenticationViewModel.LogOnErrorDescription_OtherErrors");
        return;
      }

      // On success listeners are told first and the view is closed afterwards, so handlers still
      // see an open view.
      if (authenticationDataResponse.IsAuthenticated)
      {
        this.LogOnErrorDescription = null;
        this.userAuthenticated?.Invoke(this, new UserCredentialsInputViewClosedEventArgs(authenticationDataResponse));
        this.View?.Close();
        return;
      }

      // This switch only runs for a response that is not authenticated.
      switch (authenticationDataResponse.OperationErrorCode)
      {
        case AuthenticationOperationErrorCode.AuthenticationAborted:
          this.LogOnErrorDescription = this.localizationProvider.GetTranslation("UserAuthenticationViewModel.LogOnErrorDescription_AuthenticationAborted");
          break;
        case AuthenticationOperationErrorCode.AuthenticationFailed:
          this.LogOnErrorDescription = this.localizationProvider.GetTranslation("UserAuthenticationViewModel.LogOnErrorDescription_AuthenticationFailed");
          break;
        case AuthenticationOperationErrorCode.DataProcesingTimeout:
          this.LogOnErrorDescription = this.localizationProvider.GetTranslation("UserAuthenticationViewModel.LogOnErrorDescription_DataProcesingTimeout");
          break;
        default:
          this.LogOnErrorDescription = this.localizationProvider.GetTranslation("UserAuthenticationViewModel.LogOnErrorDescription_OtherErrors");
          break;
      }

      this.View?.ResetPassword();

      this.View?.ResetFocus();
    }

    #endregion Protected Methods


    #region Private Methods

    private static int GetUtf8ByteCount(object obj)
    {
      // Null or empty input counts as zero bytes.
      if (string.IsNullOrEmpty((string)obj))
        return 0;

      return Encoding.UTF8.GetByteCount((string)obj);
    }

    private static int GetUtf8ByteCountOfSecureString(object obj)
    {
      return GetUtf8ByteCount(GetStringFromSecureString(obj));
    }

    /// <summary>
    /// converts to String and returns String as null string.
    /// </summary>
    /// <param name="obj">SecureString</param>
    /// <returns>non-secured string</returns>
    private static string GetStringFromSecureString(object obj)
    {
      if (obj == null)
        return null;
      // The BSTR holds the plain text in unmanaged memory; it is zeroed and freed right after
      // being copied into a managed string.
      IntPtr valuePtr = Marshal.SecureStringToBSTR((SecureString)obj);
      string str = Marshal.PtrToStringBSTR(valuePtr);
      Marshal.ZeroFreeBSTR(valuePtr);
      return str;
    }

    private static SecureString GetSecureStringFromString(object string1)
    {
      SecureString result;
      if (string1 != null)
      {
        result = new SecureString();
        for (int i = 0; i < ((string)string1).Length; i++)
        {
          char c = ((string)string1)[i];
          result.AppendChar(c);
        }
        return result;
      }
      return null;
    }
    
    private static string GetFirstNumberOfStringBytes(object strObj, int bufferSize)
    {
      if (strObj == null)
        return null;

      string str = (string)strObj;

      // Keeps characters while the prefix up to and including the current one still fits in
      // bufferSize UTF-8 bytes and stops at the first that does not, so a multi-byte character is
      // never split. Each step re-encodes the whole prefix, so the cost grows with the square of
      // the length.
      return new string(str.TakeWhile((character, index) => Encoding.UTF8.GetByteCount(str.Substring(0, index + 1)) <= bufferSize).ToArray());
    }
    
    /// <summary>
    /// The method to be run as part of the IStartLogOnCommand execution.
    /// </summary>
    /// <param name="data">IStartLogOnCommand execution data</param>
    private void ExecuteStartLogOn(object data)
    {
      this.ExecuteLogOnProcedure();
    }

    /// <summary>
    /// Checks if the IStartLogOnCommand can be executed in the current situation.
    /// </summary>
    /// <param name="data">IStartLogOnCommand execution data</param>
    private bool CanExecuteStartLogOn(object data)
    {
      return this.IsLogOnExecutable;
    }

    /// <summary>
    /// The method to be run as part of the ICancelCommand execution.
    /// </summary>
    /// <param name="data">ICancelCommand execution data</param>
    private void ExecuteCancel(object data)
    {
      this.CancelAndClose();
    }

    /// <summary>
    /// Disposes this
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (this.isDisposed)
        return;

      if (disposing)
      {
        // The source is nulled after disposal, and isDisposed keeps a second call from touching
        // it.
        if (this.authProcCancellationToken != null)
        {
          this.authProcCancellationToken.Cancel();
          this.authProcCancellationToken.Dispose();
          this.authProcCancellationToken = null;
        }
      }

      this.isDisposed = true;
    }

    #endregion Private Methods
  }
}
