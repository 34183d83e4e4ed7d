/*
 * Keeps the real score and a displayed score that counts toward it every frame.
 */
using System;
using UnityEngine;
[Serializable]
public class Puntuacion : MonoBehaviour
{
    public int puntuacion;
    private float cur_puntuacion;

    public Puntuacion() : base()
    {
    }

    public virtual void Start()
    {
        puntuacion = 0;
        cur_puntuacion = 0;
    }

    public virtual void Update()
    {
        // Counts at least 360 points per second, faster for big gaps: a gap of 1200 starts at 800
        // per second and slows to the 360 floor as it closes.
        float speed = Mathf.Max(360f, (puntuacion - cur_puntuacion) / 1.5f);
        cur_puntuacion = Mathf.MoveTowards(cur_puntuacion, puntuacion, Time.deltaTime * speed);
    }

    public virtual void SumarPuntuacion(int puntos)
    {
        puntuacion += puntos;
    }

    public virtual int ObtenerPuntuacion()
    {
        return puntuacion;
    }

    public virtual float ObtenerVisualPuntuacion()
    {
        return cur_puntuacion;
    }
}
