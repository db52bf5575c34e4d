using UnityEngine;

namespace Jalriren.Core
{
    /// <summary>
    /// The client's version and build number, shown on the title as "version(build)" and sent when the
    /// access point is asked. Unset, they come from the assembly version (major.minor.build, revision).
    /// </summary>
    public class VersionChecker : MonoBehaviour
    {
        [SerializeField] private string _version = string.Empty;
        [SerializeField] private string _buildNumber = string.Empty;

        public string GetVersion()
        {
            if (!string.IsNullOrEmpty(_version))
            {
                return _version;
            }
            System.Version v = typeof(VersionChecker).Assembly.GetName().Version;
            return v.Major + "." + v.Minor + "." + System.Math.Max(v.Build, 0);
        }

        public string GetBuildNumber()
        {
            if (!string.IsNullOrEmpty(_buildNumber))
            {
                return _buildNumber;
            }
            return System.Math.Max(typeof(VersionChecker).Assembly.GetName().Version.Revision, 0).ToString();
        }
    }
}
