/*
 * Serializable pair of textures, main and corner, with no behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class NotHeaderTex
{
    public Texture2D main;
    public Texture2D corner;
}
