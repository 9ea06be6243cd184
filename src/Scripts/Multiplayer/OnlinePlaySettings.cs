/*
 * Stores master server settings for online play and converts a list of them to and from a text
 * form in which entries are separated by tabs and each entry holds a type, an address and a port
 * separated by commas. GetServerSettingsString writes this form and GetServerSettingsFromString
 * reads it back, skipping malformed entries and falling back to defaults, so any well-formed entry
 * survives a round trip. OnlinePlaySettings also carries the match economy values used alongside
 * those servers.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Serializable class that stores online server setting configurations that are retrieved from the server. Referenced by NetworkManager.
/// </summary>
[Serializable]
public class OnlineServerSettings
{
    /// <summary>
    /// The field initializers are the defaults the parameterless constructor keeps, which
    /// GetServerSettingsFromString relies on when no entry parses.
    /// </summary>
    public NetworkManager.ServerType serverType;
    public string masterServerIP = "203.0.113.24";
    public int masterServerPort = 23466;

    public OnlineServerSettings() {
    }

    public OnlineServerSettings( NetworkManager.ServerType type, string ip, int port ) {
        serverType = type;
        masterServerIP = ip;
        masterServerPort = port;
    }
}

[Serializable]
public class OnlinePlaySettings
{
    /// <summary>
    /// The per-server list used by the newer constructor and by the string conversions; only the
    /// older constructor sets the single-server fields below.
    /// </summary>
    public OnlineServerSettings[] serverSettings;

	[Obsolete("serverType is obsolete as of v1.3.0. Use serverSettings instead")]
	public NetworkManager.ServerType serverType;
	[Obsolete("masterServerIP is obsolete as of v1.3.0. Use serverSettings instead")]
    public string masterServerIP = "203.0.113.24";
	[Obsolete("masterServerPort is obsolete as of v1.3.0. Use serverSettings instead")]
    public int masterServerPort = 23466;

    public bool onlineEnabled = true;
    public int currencyReward = 475;
    public int matchCost = 250;
    public int rematchBonus = 25;
    public int socialPostReward = 50;
	
	/// <summary>
	/// Sets serverSettings but leaves the single-server fields at their initial values.
	/// </summary>
	public OnlinePlaySettings(bool enabled, OnlineServerSettings[] servers, int reward, int cost, int bonusRematch, int socialReward)
	{
		this.onlineEnabled = enabled;
        this.serverSettings = servers;
		this.currencyReward = reward;
        this.matchCost = cost;
        this.rematchBonus = bonusRematch;
		this.socialPostReward = socialReward;
	}

	[Obsolete("OnlinePlaySettings( bool, NetworkManager.ServerType, string, int, int, int, int, int ) is obsolete as of v1.3")]
    public OnlinePlaySettings(bool enabled, NetworkManager.ServerType type, string ip, int port, int reward, int cost, int bonusRematch, int socialReward) {
        this.serverType = type;
        this.masterServerIP = ip;
        this.masterServerPort = port;
        this.onlineEnabled = enabled;
        this.currencyReward = reward;
        this.matchCost = cost;
        this.rematchBonus = bonusRematch;
        this.socialPostReward = socialReward;
    }

    /// <summary>
    /// Puts a tab between entries but not after the last one, so two entries give
    /// "Server_Unity,host,23466\tServer_Unity,other,80" and an empty array gives an empty string.
    /// </summary>
    public string GetServerSettingsString() {
        string result = string.Empty;

        for( int i = 0, size = serverSettings.Length; i < size; i++ ) {
            result += string.Format( "{0},{1},{2}", serverSettings[i].serverType.ToString(), serverSettings[i].masterServerIP, serverSettings[i].masterServerPort );

            if( i < size-1 ) {
                result += "\t";
            }
        }

        return result;
    }

    ///Retrieve the ServerSettings.
    public static OnlineServerSettings[] GetServerSettingsFromString( string settingsString ) {
        List<OnlineServerSettings> potentialSettings = new List<OnlineServerSettings>();

        // Splitting an empty string yields one empty entry, which then fails the field count check
        // and ends in the default entry.
        string[] potentialServerStrings = settingsString.Split( '\t' );

        for( int i = 0, size = potentialServerStrings.Length; i < size; i++ ) {

            string[] settings = potentialServerStrings[i].Split( ',' );
            // Entries with fewer than three fields are skipped, and any field after the third is
            // ignored.
            if( settings.Length < 3 ) {
                continue;
            }

            //Serialized server settings retrieved from server
            NetworkManager.ServerType type;
            // Passes Server_Unity as the default when the first field names no known server type.
            Utilities.TryParseEnum<NetworkManager.ServerType>( settings[0], out type, NetworkManager.ServerType.Server_Unity );
            string serverIP = settings[1];
            int serverPort;
            // A port that does not parse falls back to 23466, the same value as the field default.
            if( !int.TryParse( settings[2], out serverPort ) ) {
                serverPort = 23466;
            }

            potentialSettings.Add( new OnlineServerSettings( type, serverIP, serverPort ) );
        }

        //If we didn't get any valid settings, replace with the default value
        if( potentialSettings.Count == 0 ) {
            // The result is never empty: if no entry parsed, it holds one entry with the field
            // defaults.
            potentialSettings.Add( new OnlineServerSettings() );
        }

        return potentialSettings.ToArray();
    }
}
