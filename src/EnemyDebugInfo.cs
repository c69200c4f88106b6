/*
 * Shows live debug values for one enemy car as rich text on this GameObject's TextMesh. Start
 * finds the car through the parent EnemyCarTrackView, fills a value dictionary and picks the
 * attributes to show from the global DebugAttributes mask. Update then refreshes the values that
 * change and rebuilds the text every frame.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine.UI;

public class EnemyDebugInfo : MonoBehaviour
{
    [Flags]
    public enum DebugAttribute
    {
        CurrentSpeed = 1 << 0,
        MaxSpeed = 1 << 1,
        NormalizedSpeed = 1 << 2,
        HoverFactor = 1 << 3,
        DriverState = 1 << 4,
        IsTurning = 1 << 5,
        CurrentOffset = 1 << 6,
        DesiredOffset = 1 << 7
    }
    
    /// <summary>
    /// Boxed latest value per attribute; SetEnemyCar fills all eight keys, so the lookup in Update
    /// never misses.
    /// </summary>
    Dictionary<DebugAttribute, object> m_attributes;
    List<DebugAttribute> m_activeAttributes;
    
    TextMesh m_textMesh;

    EnemyCar m_enemyCar;

    private int Id { get; set; }
    private string GroupName { get; set; }

    public bool DebugTurns;
    
    void Start()
    {
        m_textMesh = GetComponent<TextMesh>();
        m_attributes = new Dictionary<DebugAttribute, object>();
        
        m_activeAttributes = new List<DebugAttribute>();

        // Without a track view there is no car to read, so setup stops here and the label destroys
        // its own GameObject.
        EnemyCarTrackView enemyCarTrackView = GetComponentInParent<EnemyCarTrackView>();
        if (enemyCarTrackView == null)
        {
            Debug.LogError("EnemyDebugInfo must be placed within an EnemyCarTrackView");
            Destroy(gameObject);
            return;
        }

        SetEnemyCar(enemyCarTrackView.Controller as EnemyCar);

        // Enum.GetValues yields the single flags in ascending order, so for example a mask of 5
        // adds CurrentSpeed then NormalizedSpeed and skips the rest.
        Array values = Enum.GetValues(typeof(DebugAttribute));
        foreach (var value in values)
        {
            DebugAttribute attribute = (DebugAttribute)value;
            if ((RRApplication.Instance.EnemyCars.DebugAttributes & attribute) != 0)
                m_activeAttributes.Add(attribute);
        }
    }

    void Update()
    {
        UpdateAttributes();

        var builder = new StringBuilder();
        // The header looks like UnnamedGroup:3 and is followed by one bold-labelled line per
        // active attribute.
        builder.AppendFormat("<b><i>{0}:{1}</i></b>", GroupName, Id);
        for( int i = 0; i < m_activeAttributes.Count; ++i)
        {
            DebugAttribute att = m_activeAttributes[i];
            builder.AppendFormat("\n<b>{0}:</b> {1}", att, m_attributes[att]);
        }

        m_textMesh.text = builder.ToString();

    }

    /// <summary>
    /// MaxSpeed and HoverFactor are stored only here and never refreshed; the closing
    /// UpdateAttributes fills the other six keys before the first Update reads them.
    /// </summary>
    private void SetEnemyCar(EnemyCar p_car)
    {
        m_enemyCar = p_car;
        GroupName = p_car.PropertyManager.BaseCarData.GroupName;
        Id = p_car.PropertyManager.BaseCarData.CarId;

        m_attributes[DebugAttribute.MaxSpeed] = m_enemyCar.MaxSpeedKPH;
        m_attributes[DebugAttribute.HoverFactor] = m_enemyCar.DriverData.FactorWhenHovering;

        var image = GetComponentInChildren<Image>();
        var color = p_car.PropertyManager.BaseCarData.GroupColor;
        // Keeps the group colour but makes the panel partly transparent.
        color.a = 0.65f;
        image.color = color;

        if( GroupName.Equals( string.Empty))
        {
            GroupName = "UnnamedGroup";
        }

        UpdateAttributes();
    }

    private void UpdateAttributes()
    {
        m_attributes[DebugAttribute.CurrentSpeed] = m_enemyCar.CurrentSpeedKPH;
        m_attributes[DebugAttribute.NormalizedSpeed] = m_enemyCar.NormalizedSpeed;
        m_attributes[DebugAttribute.DriverState] = m_enemyCar.EnemyView.Driver.CurrentState;
        m_attributes[DebugAttribute.IsTurning] = m_enemyCar.IsTurning;

        m_attributes[DebugAttribute.CurrentOffset] = m_enemyCar.LateralOffset;
        m_attributes[DebugAttribute.DesiredOffset] = m_enemyCar.DesiredOffset;
    }
}
