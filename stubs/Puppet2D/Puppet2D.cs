// Stand-in for the Puppet2D plug-in (skeletal 2D puppets): the puppet's global control and the sorting-layer marker on its parts.
using UnityEngine;

public class Puppet2D_GlobalControl : MonoBehaviour
{
	public bool flip;
}

public class Puppet2D_SortingLayer : MonoBehaviour
{
}
