/*
 * Component owned by a T: Initialize binds it to its owner, and SetupRace prepares it for a given
 * Race; initial setup comes first.
 */
using com.branevia.retroracers.model.item.game.race;

public interface IMapRaceComponent<T>
{
	/// <summary>
	/// Setup initial configurations.
	/// </summary>
    /// <param name="p_owner">The owner of this component.</param>
	void Initialize(T p_owner);

	/// <summary>
	/// Setup some specific needs for the race handled by this component.
    /// </summary>
	/// <param name="p_race">The <see cref="Race"/> containing race information dependencies.</param>
	void SetupRace(Race p_race);
}
