/*
 * Stores an id, integer x and y, and five numbered slots each of int, float, bool and string for
 * other code to set and read. It has no behavior of its own.
 */
using UnityEngine;

public class GamePoint : MonoBehaviour
{
	public int id;
	public int x;
	public int y;

	public int index1;
	public int index2;
	public int index3;
	public int index4;
	public int index5;

	public float float_1;
	public float float_2;
	public float float_3;
	public float float_4;
	public float float_5;

	public bool isOk1 = false;
	public bool isOk2 = false;
	public bool isOk3 = false;
	public bool isOk4 = false;
	public bool isOk5 = false;

    public string str_1;
    public string str_2;
    public string str_3;
    public string str_4;
    public string str_5;
}
