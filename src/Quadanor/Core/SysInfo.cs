/*
 * Reports a device as high end only when it has a shader level of 35 or more, 8 or more
 * processors, and an OS version number of at least 21.
 */
namespace Quadanor.Core
{
    public static class SysInfo
    {
        public static bool IsHiEndDevice()
        {
            bool output = true;
            int iosVersion;
            string iosVersionData = UnityEngine.SystemInfo.operatingSystem;

            try
            {
                iosVersion = System.Convert.ToInt16(iosVersionData.Split('-')[1].Substring(0, 2));
            }
            catch
            {
                // When the OS string has no '-' or no two digits after it, 21 is used, so a failed
                // parse never fails the version check.
                iosVersion = 21;
            }

            if(UnityEngine.SystemInfo.graphicsShaderLevel < 35 || iosVersion < 21)
            {
                output = false;
            }
            if (UnityEngine.SystemInfo.processorCount < 8)
            {
                output = false;
            }

            return output;
        }
    }
}
