/*
 * Resolves which server login configuration the client uses. InitEnvConfigs fills two static
 * tables keyed by server environment name, and the lookups turn a build environment name into one
 * of those keys. A name found in the translation table is mapped, for example a staging build to
 * the staging server. Any other name is used as it stands if it has a login config; otherwise the
 * prod entry is used. InitEnvConfigs must run before Selected, DefaultEndPoint or the name
 * lookups, because until then the tables are empty and the lookups fail or give null. All
 * instances share these static tables.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnvLogins : IEndPointProvider
{
    /// <summary>
    /// Endpoint per server environment name, filled alongside loginConfigByEnvironment by
    /// AddLoginConfig and returned directly, not copied, by EnvironmentEndPoints.
    /// </summary>
    static readonly Dictionary<string, EndPointConfig> environmentEndPoints = new Dictionary<string, EndPointConfig>();
    static readonly Dictionary<string, LoginConfig> loginConfigByEnvironment = new Dictionary<string, LoginConfig>();
    /// <summary>
    /// Build environment names that use a differently named server environment; a name absent here
    /// must match a login config key to be used.
    /// </summary>
    static readonly Dictionary<string, string> buildEnvironmentToServerEnvironment = new Dictionary<string, string>
    {
        {"dev", "int"},
        {"prodint", "int"},
        {"prodstaging", "staging"},
        {"prodstagingadhoc", "staging"},
        {"prodtest", "review"},
    };

    public EndPointConfig DefaultEndPoint 
    { 
        get { return GetDefaultServerEnvironmentLoginConfig().endPoint; }
    }

    public Dictionary<string, EndPointConfig> EnvironmentEndPoints 
    { 
        get { return environmentEndPoints; }
    }

    /// <summary>
    /// Falls back to the prod server when the stored environment neither maps through the table nor
    /// names a login config, so an unknown value resolves to prod.
    /// </summary>
    public static string GetServerEnvironmentName() 
    {
        return TryGetServerEnvironment(EnvironmentPrefs.environment) ?? GetDefaultServerEnvironmentName();
    }

    internal static string GetDefaultServerEnvironmentName()
    {
        return TryGetServerEnvironment("prod");
    }

    internal static LoginConfig GetDefaultServerEnvironmentLoginConfig()
    {
        return loginConfigByEnvironment[TryGetServerEnvironment("prod")];
    }

    /// <summary>
    /// A mapped name wins first, e.g. prodtest gives review. An unmapped name is returned only if a
    /// login config exists for it; otherwise the result is null, since TryGetValue leaves serverEnv
    /// null on a miss.
    /// </summary>
    private static string TryGetServerEnvironment(string environment) 
    {
        string serverEnv;
        if (!buildEnvironmentToServerEnvironment.TryGetValue(environment, out serverEnv) && loginConfigByEnvironment.ContainsKey(environment))
        {
            serverEnv = environment;
        }
        return serverEnv;
    }

    public static LoginConfig Selected()
    {
        return loginConfigByEnvironment[GetServerEnvironmentName()];
    }

    /**
    * init all login configurations for app login
    */
    public static void InitEnvConfigs()
    {
        Logger.InfoCh(
            "config",
            "APP_NAME=", "Fastlane: Road to Revenge",
            "APP_VERSION=", "1.43.1.6360",
            "DEFAULT_ENVIRONMENT=", "prod");
        // Clearing first makes a repeated call rebuild the tables rather than keep entries from
        // earlier calls.
        loginConfigByEnvironment.Clear();
        environmentEndPoints.Clear();

        // Only the local config sets port and SSL; the others leave those fields at whatever
        // LoginConfig gives by default.
        AddLoginConfig(new LoginConfig
        {
            environment = "local",
            host = "localhost",
            port = 8000,
            useSsl = false,
        });

        AddLoginConfig(new LoginConfig
        {
            environment = "int",
            host = "gateway.int.pangolin.example",
        });

        AddLoginConfig(new LoginConfig
        {
            environment = "staging",
            host = "gateway.staging.pangolin.example",
        });

        AddLoginConfig(new LoginConfig
        {
            environment = "loc",
            host = "gateway.loc.pangolin.example",
        });

        AddLoginConfig(new LoginConfig
        {
            environment = "external",
            host = "gateway.external.pangolin.example",
        });

        AddLoginConfig(new LoginConfig
        {
            environment = "review",
            host = "gateway.review.pangolin.example",
        });

        AddLoginConfig(new LoginConfig
        {
            environment = "preprod",
            host = "gateway.preprod.pangolin.example",
        });

        AddLoginConfig(new LoginConfig
        {
            environment = "prod",
            host = "gateway.pangolin.example",
        });
    }

    /// <summary>
    /// Registers the config and its endpoint under the same key, replacing any earlier entry with
    /// that environment name.
    /// </summary>
    private static void AddLoginConfig(LoginConfig loginConfig)
    {
        loginConfigByEnvironment[loginConfig.environment] = loginConfig;
        environmentEndPoints[loginConfig.environment] = loginConfig.endPoint;
    }
}
