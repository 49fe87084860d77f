using UnityEngine;

/// <summary>
/// Strips the clone suffix from the name and, when rootName is set, nests this object under the
/// scene object of that name, creating it if absent.
/// </summary>
public class ObjectRoot : MonoBehaviour {
	 
	public string rootName;
	
	private void Start()
	{
		// Using "(Clone)" for instantiations not working right, replace
		name = name.Replace("(Clone)", string.Empty);
		
		// Check to see if a root is specified
		if(!string.IsNullOrEmpty(rootName))
		{
			// See if the root exists
			GameObject Root = GameObject.Find(rootName);
			
			// If it is null, create a new one
			if(!Root)
				Root = new GameObject(rootName);
				
			// Nest object beneath root
			transform.parent = Root.transform;
		}
	}
	
	private void Update()
	{
		//Ideally never Update
	}
}
