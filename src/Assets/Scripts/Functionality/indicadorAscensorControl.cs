/*
 * Moves an indicator up and down so its local height mirrors where a sliding platform sits between
 * its top and bottom limits. The limits are read once at start from the platform's
 * SlidingObjectControl, so later changes to them are not picked up.
 */
using System;
using UnityEngine;

[Serializable]
public class indicadorAscensorControl : MonoBehaviour
{
    public GameObject indicador;
    public GameObject plataforma;
    private float plataformaTopY;
    private float plataformaBottomY;
    private float platformRange;
    private float indicadorRange;

    public void Start ()
    {
        plataformaTopY = ((SlidingObjectControl)plataforma.GetComponent(typeof(SlidingObjectControl))).topY;
        plataformaBottomY = ((SlidingObjectControl)plataforma.GetComponent(typeof(SlidingObjectControl))).bottomY;
    }

    public void Update ()
    {
        platformRange = plataformaTopY - plataformaBottomY;
        indicadorRange = 2.35f;
        // Maps the platform height onto a 2.35-unit span centred on zero: at bottomY this gives
        // -1.175, at topY +1.175, and halfway gives 0.
        float height = (plataforma.transform.localPosition.y - plataformaBottomY)*indicadorRange/platformRange - 1.175f;
        Vector3 localPosition = indicador.transform.localPosition;
        localPosition.y = height;
        indicador.transform.localPosition = localPosition;
    }

    public void Main ()
    {
    }
}
