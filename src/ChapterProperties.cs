/*
 * Holds a chapter's level index range and its display colour.
 */
using System;
using UnityEngine;

[System.Serializable]
public partial class ChapterProperties : System.Object
{
    public Vector2 indexRange;
    public Color colour = Color.white;
}
