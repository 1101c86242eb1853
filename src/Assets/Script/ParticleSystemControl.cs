using UnityEngine;

[System.Serializable]
public class ParticleSystemControl : MonoBehaviour {

	ParticleSystem ps;

	// Use this for initialization
	public void Start () {

		ps = (ParticleSystem) GetComponent(typeof(ParticleSystem));
	}
	
	// Update is called once per frame
	public void Update () {

		// Removes the object once all particles are dead; never without a ParticleSystem.
		if(ps && !ps.IsAlive())
			Destroy(gameObject);
	}
}
