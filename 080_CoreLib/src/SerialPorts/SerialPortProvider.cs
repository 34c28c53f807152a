/*
 * Lists serial ports by joining the OS port names with the descriptions that a WMI
 * Win32_SerialPort query reports. Also maps a drive to a COM port name, taking it from the drive
 * or from the address provider depending on globalInfo.Program. Invalid cases return the
 * ComPort.Empty or ComPort.ImproperType sentinels. Accessibility is probed by opening and then
 * closing the port, with blocking sleeps before and after.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using System.Management;
using System.Threading;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Lib.SerialPorts
{
  internal class SerialPortProvider : ISerialPortProvider , IDisposable
  {
    /// <summary>
    /// Unanchored, so "COM3" and "XCOM12Y" match but a bare "COM" does not.
    /// </summary>
    private static readonly Regex SerialPortNameRegex = new Regex( @"COM\d+" , RegexOptions.Compiled );
    private IGlobalInfo globalInfo;
    private ISerialComPortAddressProvider serialComPortAddressProvider;

    public SerialPortProvider( IGlobalInfo globalInfo , ISerialComPortAddressProvider serialComPortAddressProvider )
    {
      this.globalInfo = globalInfo;
      this.serialComPortAddressProvider = serialComPortAddressProvider;
    }

    public void Dispose()
    {
      Dispose( true );
    }


    public IEnumerable<ComPort> GetAvailableSerialPorts()
    {
      // Plain string ordering puts "COM10" before "COM2".
      var portNames = SerialPort.GetPortNames().OrderBy( x => x ).ToArray();
      using ( ManagementObjectSearcher searcher = new ManagementObjectSearcher( "select DeviceID, Description from Win32_SerialPort" ) )
      {
        // Materialised once so each port name is matched against an in-memory list while the
        // searcher is still alive.
        var ports = searcher.Get().Cast<ManagementBaseObject>().ToList();

        var result = new List<ComPort>();
        foreach ( var portName in portNames )
        {
          // A port with no matching Win32_SerialPort entry still appears, just with an empty
          // description.
          var correspondingManagementObject = ports.FirstOrDefault( x => x["DeviceID"].ToString() == portName );
          result.Add( new ComPort( portName , correspondingManagementObject == null ? "" : correspondingManagementObject["Description"].ToString() ) );
        }
        return result;
      }
    }

    public ComPort GetSerialPort( IUiDrive drive )
    {
      if ( drive == null || drive.DriveProperties == null )
        return ComPort.Empty;
      if ( !drive.IsConnected )
        return ComPort.Empty;

      var _serialComPort = string.Empty;
      // A non-default Program uses the drive's own channel address; otherwise a provider value of
      // 4 yields "COM4", while an empty value yields "COM", which fails the regex.
      if ( globalInfo.Program != default( ProgramType ) )
        _serialComPort = drive.DriveProperties.ChannelAddress;
      else
        _serialComPort = "COM" + serialComPortAddressProvider.SerialComPort;

      // ImproperType means a usable drive with a bad address, while Empty means no drive, no
      // properties or not connected.
      if ( string.IsNullOrEmpty( _serialComPort ) )
        return ComPort.ImproperType;
      if ( SerialPortNameRegex.IsMatch( _serialComPort ) )
        return new ComPort( _serialComPort, drive?.Name );
      return ComPort.ImproperType;

    }


    public bool IsPortAccessible( ComPort port )
    {
      // With the defaults, each call that opens the port blocks for about two seconds.
      return IsPortAccessible( port , 1000 , 1000 );
    }

    public bool IsPortAccessible( ComPort port , int initialTimeoutMiliseconds , int finalTimeoutMiliseconds )
    {
      if ( port == null )
        return false;

      // Sentinels are rejected without touching the hardware.
      if ( port == ComPort.Empty )
        return false;

      if ( port == ComPort.ImproperType )
        return false;

      SerialPort serialPort = null;
      try
      {
        // Any exception from waiting, construction or Open, such as a port held by another
        // process, yields false.
        Thread.Sleep( initialTimeoutMiliseconds );
        serialPort = new SerialPort( port.Name );
        serialPort.Open();
      }
      catch
      {
        return false;
      }

      if ( serialPort != null )
      {
        try
        {
          serialPort.Close();
        }
        catch
        {
          // A port that opened but failed to close also counts as inaccessible, and the final wait
          // is skipped.
          return false;
        }
        serialPort = null;
        // The final wait runs only after a successful close.
        Thread.Sleep( finalTimeoutMiliseconds );
      }

      return true;
    }

    /// <summary>
    /// Only references are dropped; no port stays open past IsPortAccessible.
    /// </summary>
    protected virtual void Dispose( bool disposing )
    {
      if ( disposing )
      {
        globalInfo = null;
        serialComPortAddressProvider = null;
      }
    }
  }
}
