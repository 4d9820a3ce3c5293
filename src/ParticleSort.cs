/*
 * Gives a particle system's renderer its own material copy whose render queue comes from the
 * renderQueue field.
 */
using UnityEngine;

public class ParticleSort : MonoBehaviour {

	Material mMat;

	public int renderQueue = 3000;

	void Start (){
		Renderer ren = null;
		
		
		if(ren == null){
			ParticleSystem ps = GetComponent<ParticleSystem>();
			if(ps){
				ren = ps.GetComponent<Renderer>();
				print("ren " + ren);
			}
		}
		
		if(ren != null){
			// Copying the shared material keeps the queue change off every other renderer using
			// it. OnDestroy frees this copy.
			mMat = new Material(ren.sharedMaterial);
			mMat.renderQueue = this.renderQueue;
			ren.material = mMat;
		}
	}

	void OnDestroy(){
		if(mMat != null)
			Destroy(mMat);
	}
}
