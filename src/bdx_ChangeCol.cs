/*
 * Exposes the first-started instance's mesh list through a static lookup; GetMesh needs that Start
 * to have run.
 */
using UnityEngine;


public class bdx_ChangeCol : MonoBehaviour {
	
	public Mesh[] AllMesh;	//0为表里为白 1为表白里绿色 2为表绿里白

	
	private static bdx_ChangeCol self = null;
	public static bdx_ChangeCol Self{get{return self;}}
	
	// Use this for initialization
	void Start () {
		
		if(self == null)
		{
			self = this;
		}
	}
	
	public static Mesh GetMesh(int index)
	{
		return self.AllMesh[index];
	}
}
