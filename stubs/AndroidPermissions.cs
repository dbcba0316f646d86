// Stand-in for the Android runtime permissions plug-in (AndroidPermissionsManager): a permission asked for is
// granted.
using System;
using System.Collections.Generic;

public class AndroidPermissionCallback
{
    internal readonly Action<string> onGranted;

    public AndroidPermissionCallback(Action<string> onGrantedCallback, Action<string> onDeniedCallback) => onGranted = onGrantedCallback;
}

public static class AndroidPermissionsManager
{
    private static readonly HashSet<string> granted = new HashSet<string>();

    public static bool IsPermissionGranted(string permissionName) => granted.Contains(permissionName);

    /// <summary>
    /// Every permission is granted at once without asking, and the denied callback is never called.
    /// </summary>
    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        foreach (string permission in permissionNames)
        {
            Console.WriteLine("[permission] " + permission + " granted");
            granted.Add(permission);
            callback.onGranted(permission);
        }
    }
}
