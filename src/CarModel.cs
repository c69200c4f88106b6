/*
 * Serializable car definition holding a model prefab, nitro data and driving tuning values, whose
 * equality depends only on name and motor type.
 */
using UnityEngine;
using com.branevia.retroracers.model.item.game;

[System.Serializable]
public class CarModel : GameItem {
    public string Name;
    public MotorType MotorType;
    public GameObject ModelPrefab;
    public NitroEngineData NitroData;
    public float MinMotorPitch = 1;
    public float MaxMotorPitch = 1.35f;
    public float MaxSpeedInKPH = 500;
    public float ZeroToMaxSpeedInSeconds = 18.3f;
    public float TurningStrength = 12;
    public float TankCapacity = 100;

    public override bool Equals(object p_obj)
    {
        if (p_obj == null)
            return false;

        CarModel other = p_obj as CarModel;
        if (other == null)
            return false;

        // Tuning values are ignored, so two entries with equal name and motor type compare equal;
        // the hash XORs the same two fields to match.
        return this.Name.Equals(other.Name) && this.MotorType == other.MotorType;
    }

    public override int GetHashCode() {
        return Name.GetHashCode() ^ MotorType.GetHashCode();
    }
}
