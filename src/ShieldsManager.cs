using UnityEngine;

public class ShieldsManager : MonoBehaviour
{	
	
	private void OnAttachShieldToNPC(Character who)
	{
		// Let the sub-shield handle attaching itself if it's available
		for (int i=transform.childCount-1;i>=0;--i)
		{
			Transform hatTr = transform.GetChild(i);
			if (hatTr.name.Contains("Shield"))
			{
				hatTr.SendMessage("OnAttachShield", who);
				return;
			}
		}

		who.SendMessage("NoShieldAvailable", SendMessageOptions.DontRequireReceiver);
	}
	
	
	// Use this for initialization
	private void Awake () 
	{
	}
	
	// Use this for initialization
	private void Start () 
	{
	}
	
	// Update is called once per frame
	private void Update () 
	{
	}
}
