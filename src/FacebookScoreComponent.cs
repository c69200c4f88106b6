/*
 * UI row for one leaderboard entry. SetScoreComponent copies a FacebookScoreTransport's name,
 * position, time and picture into the serialized Text, Image and RawImage references. It also
 * recolours the info bar for entries that are not the player. Each setter can also be called on
 * its own.
 */
using Branevia.hcapi.services.calls.leaderboard;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FacebookScoreComponent : MonoBehaviour
{
    #region members

    [SerializeField]
    private RawImage m_imgPicture;
    [SerializeField]
    private Image m_infoBar;
    [SerializeField]
    private Text m_txtName;
    [SerializeField]
    private Text m_txtMinutes;
    [SerializeField]
    private Text m_txtSeconds;
    [SerializeField]
    private Text m_txtMilliseconds;
    [SerializeField]
    private Text m_txtPosition;
    [SerializeField]
    private Text m_txtPositionSuffix;

    [SerializeField]
    private bool m_UseMenuColors = true;

    private Color m_friendBackgroundColor = new Color(0.117f, 0.137f, 0.172f, 1f);
    private Color m_menuFriendBackgroundColor = new Color(0f, 0.533f, 0.619f, 1f);

    #endregion

    #region MonoBehaviour

    #endregion

    #region Public methods

    public void SetScoreComponent(FacebookScoreTransport p_transport, bool p_isPlayer = true)
    {
        SetName(p_transport.PlayerName);
        SetPosition(p_transport.LeaderboardPosition);
        SetTime(p_transport.PlayerTime);
        SetImage(p_transport.PlayerTexture);
        if (!p_isPlayer)
        {
            // Only non-player rows change colour, and a player row keeps whatever colour the info
            // bar already has.
            m_infoBar.color = m_UseMenuColors ? m_menuFriendBackgroundColor : m_friendBackgroundColor;
        }
    }

    public void SetPosition(int p_position)
    {
        // A position of 0 or less shows as "-" with no suffix.
        m_txtPosition.text = p_position > 0 ? p_position.ToString() : "-";
        if (m_txtPositionSuffix != null)
        {
            // The suffix is a localization key. Position 3 formats as "_03" and 12 as "_12", and
            // anything above 20 is capped, so 23 uses "_20".
            m_txtPositionSuffix.text = p_position > 0 ? TextLocalization.Localize((p_position > 20 ? 20 : p_position).ToString("_0#")) : string.Empty;
        }
    }

    public void SetName(string p_name)
    {
        // A null or empty name leaves the previous text in place.
        if(m_txtName != null && !string.IsNullOrEmpty(p_name))
        {
            m_txtName.text = p_name;
        }
    }

    public void SetImage(Texture p_image)
    {
        if(p_image != null)
        {
            m_imgPicture.texture = p_image;

            // Crops the texture to a centred square through the UV rect, and only the x and width
            // of the existing rect change. For a 200x100 image, dif is 100 and the offset is 0.5,
            // so uv.x becomes 0.25 and width 0.5, showing the middle 100 columns. Square images
            // leave the rect untouched.
            if (p_image.width > p_image.height)
            {
                int dif = p_image.width - p_image.height;
                float newUvOffset = (float)dif / (float)p_image.width;

                Rect uv = m_imgPicture.uvRect;
                uv.x = newUvOffset / 2;
                uv.width = 1 - newUvOffset;
                m_imgPicture.uvRect = uv;
            }
            else if (p_image.width < p_image.height)
            {
                int dif = p_image.height - p_image.width;
                float newUvOffset = (float)dif / (float)p_image.height;

                Rect uv = m_imgPicture.uvRect;
                uv.y = newUvOffset / 2;
                uv.height = 1 - newUvOffset;
                m_imgPicture.uvRect = uv;
            }
        }
    }

    public void SetTime(double p_time)
    {
        if(p_time >= 0)
        {
            // For example, 83.456 seconds gives 01', 23'' and 45, since milliseconds are cut to
            // hundredths. Minutes is the 0 to 59 component of the span, so hours are not shown.
            TimeSpan time = TimeSpan.FromSeconds(p_time);
            m_txtMinutes.text = string.Format("{0:00}'", time.Minutes);
            m_txtSeconds.text = string.Format("{0:00}''", time.Seconds);
            m_txtMilliseconds.text = string.Format("{0:00}", time.Milliseconds / 10);
        }
        else
        {
            // Any negative time shows dashes in all three fields.
            m_txtMinutes.text = "--'";
            m_txtSeconds.text = "--''";
            m_txtMilliseconds.text = "--";
        }
        
    }

    #endregion
}
