using System;
using System.Collections;
using LitJson;
using UnityEngine;

namespace Jalriren.Core
{
    /// <summary>
    /// Server addresses. The address comes from the environment variable JALRIREN_SERVER_URL
    /// (e.g. "http://127.0.0.1:5123"); without it the release preset is used. The access point the
    /// server gives, or the debug input, then replaces it.
    /// </summary>
    public class ServerConfig
    {
        public const string SERVER_URL_VARIABLE = "JALRIREN_SERVER_URL";
        // 接続先プリセット
        public const string RELEASE_SERVER = "http://203.0.113.1";
        public const string STAGING_SERVER = "http://192.168.13.4:3000";

        private const int ACCESS_POINT_RETRY = 3;

        private static ServerConfig _instance;

        /// <summary>Login and web API server, "http://host:port" without a trailing slash.</summary>
        public string authServer;
        /// <summary>Web site root (/informations, /terms, /trade).</summary>
        public string siteHost;
        /// <summary>Version of the assets in use: the server's assets_version, else "version.build".</summary>
        public string assetsVersion = string.Empty;

        public static ServerConfig Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ServerConfig();
                }
                return _instance;
            }
        }

        private ServerConfig()
        {
            string url = Environment.GetEnvironmentVariable(SERVER_URL_VARIABLE);
            if (string.IsNullOrEmpty(url))
            {
                Debug.LogWarning(SERVER_URL_VARIABLE + " is not set: the release server is used.");
                url = RELEASE_SERVER;
            }
            SetServer(url);
        }

        private void SetServer(string url)
        {
            authServer = url.TrimEnd('/');
            siteHost = authServer;
        }

        /// <summary>
        /// Asks the server (server/access_point with version and build) which server this client uses,
        /// points authServer at it and calls back with it. After ACCESS_POINT_RETRY failures it calls
        /// back with the configured server.
        /// </summary>
        public void GetAccessPoint(string version, string buildNumber, Action<string> onResolved)
        {
            CoroutineRunner.Run(RequestAccessPoint(version, buildNumber, onResolved));
        }

        private IEnumerator RequestAccessPoint(string version, string buildNumber, Action<string> onResolved)
        {
            assetsVersion = version + "." + buildNumber;
            for (int attempt = 1; attempt <= ACCESS_POINT_RETRY; attempt++)
            {
                WWWForm form = new WWWForm();
                form.AddField("version", version);
                form.AddField("build", buildNumber);
                WWW www = new WWW(authServer + "/api/server/access_point", form);
                yield return www;
                string accessPoint = null;
                if (string.IsNullOrEmpty(www.error))
                {
                    try
                    {
                        JsonData body = JsonMapper.ToObject(www.text)["response"]["body"];
                        accessPoint = (string)body["access_point"];
                        if (body.ContainsKey("assets_version"))
                        {
                            assetsVersion = body["assets_version"].ToString();
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("server/access_point: unreadable answer: " + e.Message);
                    }
                }
                else
                {
                    Debug.LogWarning("server/access_point failed (" + attempt + "/" + ACCESS_POINT_RETRY + "): " + www.error);
                }
                if (!string.IsNullOrEmpty(accessPoint))
                {
                    SetServer(accessPoint);
                    onResolved(authServer);
                    yield break;
                }
                yield return new WaitForSeconds(1f);
            }
            Debug.LogError("server/access_point: no answer, using " + authServer);
            onResolved(authServer);
        }

        /// <summary>
        /// Debug: points the servers at the typed "ip:port" (an empty input keeps the current server).
        /// </summary>
        public void SetConfigFromDebugInput(string hostAndPort)
        {
            if (string.IsNullOrEmpty(hostAndPort) || hostAndPort.Trim().Length == 0)
            {
                return;
            }
            hostAndPort = hostAndPort.Trim();
            SetServer(hostAndPort.StartsWith("http://") || hostAndPort.StartsWith("https://") ? hostAndPort : "http://" + hostAndPort);
        }
    }
}
