using UnityEngine;

//Server message data storage to store in player prefs
public class ServerMessage
{
    public int id;
    public string header = string.Empty;
    public string body = string.Empty;
    /// <summary>
    /// Messages built with the parameterless constructor are shown only once by default.
    /// </summary>
    public bool showOnce = true;

    public ServerMessage()
    {
    
    }

    public ServerMessage(int messageId, string sHeader, string sBody, bool bShowOnce)
    {
        id = messageId;
        header = sHeader;
        body = sBody;
        showOnce = bShowOnce;
    }
}
