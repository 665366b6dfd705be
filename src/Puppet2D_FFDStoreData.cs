/*
 * A component that stores a list of transforms and a list of integers.
 */
using UnityEngine;
using System.Collections.Generic;

public class Puppet2D_FFDStoreData : MonoBehaviour {

	public List<Transform> FFDCtrls = new List<Transform>();
	public List<int> FFDPathNumber = new List<int>();
}
