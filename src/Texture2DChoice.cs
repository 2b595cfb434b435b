/*
 * Closes GenericChoice over Texture2D as a concrete serializable class.
 */
using System;
using UnityEngine;

[Serializable]
public class Texture2DChoice : GenericChoice<Texture2D>
{
    
}
