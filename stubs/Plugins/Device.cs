// Stands in for the device plugin, which is not rebuilt: this machine's facts. There is no ad id.
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using UnityEngine;

public class Device
{
    public static string GetPackName()
    {
        return Application.identifier;
    }

    public static string GetIDFA()
    {
        return "";
    }

    public static string GetAndroidId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string GetOsType()
    {
        return SystemInfo.operatingSystemFamily.ToString();
    }

    public static string GetOsVersion()
    {
        return SystemInfo.operatingSystem;
    }

    public static string GetApptVersion()
    {
        return Application.version;
    }

    public static string GetDeviceModel()
    {
        return SystemInfo.deviceModel;
    }

    // The first IPv4 address of a working network interface other than loopback, else "".
    public static string GetIP()
    {
        var address = NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            .SelectMany(n => n.GetIPProperties().UnicastAddresses)
            .FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
        return address == null ? "" : address.Address.ToString();
    }

    public static string GetNetworkType()
    {
        return GetIP() == "" ? "none" : "wifi";
    }

    public static int ApkRestart()
    {
        Application.Quit();
        return 0;
    }
}
