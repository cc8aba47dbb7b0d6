using UnityEngine;

/// <summary>
/// Has no fields or logic; its Start and Update are empty.
/// </summary>
public class GameKnife : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
