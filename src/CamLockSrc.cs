/*
 * A camera lock point. When CbCam touches it, it hides itself, has CameraSrc open the next lock,
 * halts follow and waits until no counted enemies remain. It then flashes the Go sign three times
 * and eases follow speed back up. CameraSrc calls Abort on it when the lock two places later
 * opens, which ends the wait without restoring speed.
 */
using UnityEngine;
using System.Collections;

public class CamLockSrc : MonoBehaviour 
{
	private GameSrc game;
	private bool abort;
	private GameObject handGo;
	private GameObject textGo;
	
	void Start () {
		game = GameObject.Find("Game").GetComponent<GameSrc>();
		handGo = game.go.transform.Find("ImgSeta").transform.gameObject;
		textGo = game.go.transform.Find("ImgGo").transform.gameObject;	
		handGo.SetActive(false);
		textGo.SetActive(true);
	}		

	void OnTriggerStay(Collider other)
	{
		if(other.gameObject.name=="CbCam")
		{
			GetComponent<Collider>().enabled = false;
			GetComponent<Renderer>().enabled = false;
			game.cam.GetComponent<CameraSrc>().HabLocks();
			game.cam.GetComponent<FollowTarget>().speed = 0;
			StartCoroutine(Lock());
		}
	}

	private bool locking;

	public IEnumerator Lock()
	{
		locking = true;
		while(true){
			int ct=0;
			GameObject[] inis=GameObject.FindGameObjectsWithTag("Inimigo");
			foreach(GameObject inim in inis){
				// Enemies whose name holds "_W" do not hold the lock.
				if(!(inim.name.Contains("_W"))){
					ct++;
				}
			}
			if(ct==0 
			   && GameObject.FindGameObjectsWithTag("InimigoAdv").Length==0 
			   && GameObject.FindGameObjectsWithTag("Buffalo").Length==0
			   && GameObject.FindGameObjectsWithTag("Wolf").Length==0
			   )
			{
				break;
			}
			yield return new WaitForSeconds(0.3f);
			if(abort){break;}
		}
		if(!abort){StartCoroutine(Go());}
		
		FollowTarget csrc = game.cam.GetComponent<FollowTarget>();
		while(!abort){
			if(!abort){
				// From 0, each step moves 1.5% of the way to 3 (the first step gives 0.045); once
				// past 2.8 the speed is set to 4.
				csrc.speed = Mathf.Lerp(csrc.speed,3f,0.015f);
			}
			yield return new WaitForSeconds(Time.deltaTime);
			if(csrc.speed>2.8f){break;}
		}
		if(!abort){csrc.speed = 4f;}
	}

	public void Abort()
	{
		if(game!=null && !game.em_espec && locking){
			StopCoroutine("Lock");
			// abort is also checked inside Lock's loops, so they end on the next pass.
			abort=true;
		}
	}
	
	IEnumerator Go()
	{
		game.go.SetActive(true);
		// t from 0 to 2 gives three 0.7 s blinks, each with the sound.
		for(int t=0;t<=2;t++){
			game.go.GetComponent<AudioSource>().Play();
			textGo.SetActive(true);
			handGo.SetActive(false);
			yield return new WaitForSeconds(0.35f);

			handGo.SetActive(true);
			textGo.SetActive(false);
			yield return new WaitForSeconds(0.35f);
		}
		game.go.SetActive(false);
	}
}
