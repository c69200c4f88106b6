/*
 * Base of the race cards of the race selection panels (normal and bonus). Subclasses fill a card
 * from a Race; the base turns the card's toggle on, draws the race's minimap into the card and
 * shows or hides the card's friends leaderboard.
 */
using System.Collections.Generic;
using Branevia.HorizonChase.UINavigation.UIAction;
using com.branevia.retroracers.model.item.game.race;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for race cards: subclasses supply the race, navigation control, leaderboard parts and
/// button, and fill the card in SetupRace after Initialize links it to its owning panel. ToggleRace
/// switches on the first toggle under the card's button and notifies the group, which turns its
/// other toggles off. SetupTrackRenderer rebuilds the minimap on each call; m_trackParts keeps
/// every segment and marker it created so the next call can destroy them first. The leaderboard
/// helpers show the card's leaderboard root and load scores for the race's item id, or hide that
/// root.
/// </summary>
public abstract class RaceComponent : MonoBehaviour, IMapRaceComponent<RaceSelectionComponent>
{
    private const float TRACK_WIDTH = 4f;

    private List<GameObject> m_trackParts = new List<GameObject>();

    public abstract Race race { get; }

    public abstract UINavControl NavControl { get; }

    protected abstract FacebookInformation FacebookInfo { get; }

    protected abstract RectTransform RaceButton { get; }

    public abstract void Initialize(RaceSelectionComponent p_owner);

    public abstract void SetupRace(Race p_race);

    public virtual void ToggleRace(ToggleGroup p_group)
    {
        // Inactive toggles are included, so a hidden toggle can still be switched on.
        Toggle[] v_toggles = RaceButton.GetComponentsInChildren<Toggle>(true);

        if (v_toggles.Length > 0)
        {
            v_toggles[0].isOn = true;
            p_group.NotifyToggleOn(v_toggles[0]);
        }
    }

    /// <summary>
    /// Draws the closed track through p_points, turned by p_rotation degrees and fitted into
    /// p_parent, as one textured segment per pair of points; the texture repeats once per unit of
    /// the race distance. A marker is placed at p_finishLinePercentage of the track's length.
    /// </summary>
    protected void SetupTrackRenderer(RectTransform p_parent, List<Vector2> p_points, Texture p_texture, float p_rotation, float p_distance, float p_finishLinePercentage)
    {
        // Parts from an earlier call are destroyed first so repeated setups do not stack minimaps.
        for (int i = 0; i < m_trackParts.Count; i++)
        {
            Destroy(m_trackParts[i]);
        }
        m_trackParts.Clear();

        // With fewer than two points the old map is already gone and nothing new is drawn.
        if (p_points == null || p_points.Count < 2)
        {
            return;
        }

        Quaternion v_rotation = Quaternion.Euler(0f, 0f, p_rotation);
        List<Vector2> v_points = new List<Vector2>();
        Vector2 v_min = new Vector2(float.MaxValue, float.MaxValue);
        Vector2 v_max = new Vector2(float.MinValue, float.MinValue);
        for (int i = 0; i < p_points.Count; i++)
        {
            Vector2 v_point = v_rotation * new Vector3(p_points[i].x, p_points[i].y, 0f);
            v_points.Add(v_point);
            v_min = new Vector2(Mathf.Min(v_min.x, v_point.x), Mathf.Min(v_min.y, v_point.y));
            v_max = new Vector2(Mathf.Max(v_max.x, v_point.x), Mathf.Max(v_max.y, v_point.y));
        }

        Vector2 v_size = v_max - v_min;
        Vector2 v_center = (v_min + v_max) * 0.5f;
        // One scale for both axes keeps the shape's proportions while fitting the parent; for
        // example, a 200x100 box in a 400x400 parent gives min(2, 4) = 2. Epsilon avoids dividing
        // by zero when all points share an x or a y.
        float v_scale = Mathf.Min(p_parent.sizeDelta.x / Mathf.Max(v_size.x, Mathf.Epsilon), p_parent.sizeDelta.y / Mathf.Max(v_size.y, Mathf.Epsilon));
        float v_length = 0f;
        for (int i = 0; i < v_points.Count; i++)
        {
            v_points[i] = (v_points[i] - v_center) * v_scale;
        }
        for (int i = 0; i < v_points.Count; i++)
        {
            // The modulo adds the closing segment from the last point back to the first.
            v_length += (v_points[(i + 1) % v_points.Count] - v_points[i]).magnitude;
        }

        // Repeat wraps the percentage into 0..1, so 1.25 becomes 0.25 of the loop length.
        float v_finish = Mathf.Repeat(p_finishLinePercentage, 1f) * v_length;
        for (int i = 0; i < v_points.Count; i++)
        {
            Vector2 v_from = v_points[i];
            Vector2 v_to = v_points[(i + 1) % v_points.Count];
            Vector2 v_direction = v_to - v_from;
            float v_segmentLength = v_direction.magnitude;

            RectTransform v_segment = AddTrackPart("track_segment", p_parent, (v_from + v_to) * 0.5f);
            v_segment.sizeDelta = new Vector2(v_segmentLength, TRACK_WIDTH);
            // Centred at the midpoint and turned to the segment's angle, the image spans from
            // v_from to v_to.
            v_segment.localRotation = Quaternion.Euler(0f, 0f, (float)System.Math.Atan2(v_direction.y, v_direction.x) * Mathf.Rad2Deg);
            RawImage v_image = v_segment.gameObject.AddComponent<RawImage>();
            v_image.texture = p_texture;
            // The UV width is the segment's share of the loop times p_distance. With distance 5
            // and a segment at 10% of the length, the width is 0.5.
            v_image.uvRect = new Rect(0f, 0f, p_distance * v_segmentLength / v_length, 1f);

            // v_finish drops by each segment's length, so the marker lands on the segment where
            // the remaining distance runs out.
            if (v_finish >= 0f && v_finish < v_segmentLength)
            {
                AddTrackPart("track_finish_line", p_parent, v_from + v_direction * (v_finish / Mathf.Max(v_segmentLength, Mathf.Epsilon)));
            }
            v_finish -= v_segmentLength;
        }
    }

    protected void SetupFacebookLeaderboard()
    {
        FacebookInfo.Root.SetActive(true);
        FacebookInfo.ScoreHolder.SetupFacebookLeaderboard(race.ItemId);
    }

    protected void HideFacebookLeaderboard()
    {
        FacebookInfo.Root.SetActive(false);
    }

    private RectTransform AddTrackPart(string p_name, RectTransform p_parent, Vector2 p_position)
    {
        GameObject v_part = new GameObject(p_name, typeof(RectTransform));
        RectTransform v_transform = (RectTransform)v_part.transform;
        v_transform.SetParent(p_parent, false);
        v_transform.anchoredPosition = p_position;
        m_trackParts.Add(v_part);
        return v_transform;
    }
}
