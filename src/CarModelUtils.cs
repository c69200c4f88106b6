using UnityEngine;

public static class CarModelUtils
{
    public static float GetZeroTo100(CarModel p_model, AnimationCurve p_gearCurve, float p_upgradeValue = 0.0f)
    {
        if (p_gearCurve == null)
        {
            // define qual é a curva de marcha que será usada
            ResourceMapper v_currentMap = Object.FindObjectOfType(typeof(ResourceMapper)) as ResourceMapper;
            p_gearCurve = v_currentMap.BasePlayerData.GearCurve;
        }

        float v_timeInSeconds = -1;

        // iniciar contador a partir da marcha 0, até o carro atingir 100KMH
        for (float i = 0; i <= 1; i+=0.01f)
        {
            float v_currentKM = p_gearCurve.Evaluate(i);
            float v_currentSpeed = v_currentKM * p_model.MaxSpeedInKPH;
            if (v_currentSpeed >= 100)
            {
                // retornar o tempo estimado em segundos
                v_timeInSeconds = i * (p_model.ZeroToMaxSpeedInSeconds + p_upgradeValue);
                break;
            }
        }

        return v_timeInSeconds;
    }

}
