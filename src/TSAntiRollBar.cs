/*
 * Each physics step pushes the two wheels with equal and opposite forces, proportional to the
 * difference in their compression.
 */
using UnityEngine;


public class TSAntiRollBar : MonoBehaviour {

    public TSSimpleCar_Wheel wheel1;
    public TSSimpleCar_Wheel wheel2;
    public float coefficient = 6000f;

    void FixedUpdate()
    {
        float force = (wheel1.compression - wheel2.compression) * coefficient;
        wheel1.AntiRollBarForce = force;
        wheel2.AntiRollBarForce = -force;        
    }
}
