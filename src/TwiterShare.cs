/*
 * Pairs an image texture with a message, serializable so both can be set in the Inspector.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TwiterShare
{
    public Texture2D twitterImage;
    public string message;
}
