/*
 * Button handlers for the incompatible-device screen. Each handler opens the store page of a
 * different app through a market link. All three return without doing anything when
 * Amazon.IsAmazon reports true.
 */
using UnityEngine;

public class UINotCompatible : MonoBehaviour
{

    public void OnClick_BHB()
    {
        if (Amazon.IsAmazon())
        {
            return;
        }

        // The market scheme is handed to Application.OpenURL, and Android resolves it to its store
        // app.
        Application.OpenURL("market://details?id=com.ObleRix.BallHop&referrer=utm_source%3DCross-Promo%26utm_medium%3DAd%2520Style%2520%25231%26utm_content%3DDevice%2520Culling%2520Warning%26utm_campaign%3DAll-Star%2520Basketball");
    }

    public void OnClick_BHBAE()
    {
        if (Amazon.IsAmazon())
        {
            return;
        }

        Application.OpenURL("market://details?id=com.ObleRix.BallHopAE&referrer=utm_source%3DCross-Promo%26utm_medium%3DAd%2520Style%2520%25231%26utm_content%3DDevice%2520Culling%2520Warning%26utm_campaign%3DAll-Star%2520Basketball");
    }

    public void OnClick_SWS()
    {
        if (Amazon.IsAmazon())
        {
            return;
        }

        Application.OpenURL("market://details?id=com.ObleRix.SuperWavesSurvivor&referrer=utm_source%3DCross-Promo%26utm_medium%3DAd%2520Style%2520%25231%26utm_content%3DDevice%2520Culling%2520Warning%26utm_campaign%3DAll-Star%2520Basketball");
    }
}
