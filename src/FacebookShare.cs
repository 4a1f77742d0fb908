/*
 * Serializable plain data holding the name, caption, description, link and picture of a post.
 */
using UnityEngine;

[System.Serializable]
public class FacebookShare : System.Object
{
    public string name;
    public string caption;
    public string description;
    public string link;
    public string picture;
}
