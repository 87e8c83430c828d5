/*
 * Collects tagged objects on contact: each one hit is counted, optionally replaced by an explosion
 * effect, and destroyed. Once the count reaches the total found at Start, Update calls OnWon
 * unless the menu state is already Win.
 */
using UnityEngine;

public class Collectioner : MonoBehaviour {

	public GameObject Explosion;
	public string ObjectTag;
	public bool ShowInfo;
	public int TotalCount;
	public int CurrentCount;

	void Start () {
	
		TotalCount = GameObject.FindGameObjectsWithTag(ObjectTag).Length;
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if (CurrentCount >= TotalCount && NGameMenu.Instance.State != NGameMenu.NGameMenuState.Win) {
			NGameMenu.Instance.OnWon();
		}
	
	}
	
	void OnCollisionEnter (Collision other) {
		
		if (other.gameObject.tag == ObjectTag) {
			
			if(Explosion != null) {
				Instantiate(Explosion, other.transform.position, other.transform.rotation);
			}
			
			CurrentCount ++;
			
			Destroy(other.gameObject);
		}
		
		
	}
}
