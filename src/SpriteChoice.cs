/*
 * Closes GenericChoice over Sprite as a concrete serializable class.
 */
using System;
using UnityEngine;

[Serializable]
public class SpriteChoice : GenericChoice<Sprite>
{

}
