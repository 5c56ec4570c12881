using UnityEngine;

/// <summary>
/// Unity calls trigger callbacks only when one of the two objects has a Rigidbody and there is a
/// trigger Collider.
/// </summary>
public class BaseBt : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{		
	}
	
	// 트리거에 닿았을때..
	void OnTriggerEnter(Collider hit)
	{
	
	}
}
