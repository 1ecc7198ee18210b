/*
 * A MonoBehaviour whose Start and Update methods do nothing.
 */
using UnityEngine;

public class NintendoInput : MonoBehaviour 
{	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
