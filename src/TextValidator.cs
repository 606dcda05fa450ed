/*
 * Attaches no behaviour, since its Start and Update callbacks have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextValidator : MonoBehaviour
{
	void Start () {
	
	}
	
	void Update () {
	
	}
}
