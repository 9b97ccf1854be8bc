/*
 * Holds a texture list assigned in the Inspector; Start and Update are empty.
 */
using UnityEngine;
using System.Collections.Generic;
public class ControllerInfo : MonoBehaviour 
{
    public List<Texture2D> TexturesInfoViruses;
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
