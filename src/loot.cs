/*
 * Loot pickup that, once collected, applies its effect to the shared simulation through Parse,
 * plays a sound and then destroys itself. Collection has three routes. Items with autoTake are
 * taken in Start after a short delay. Items with a dep object are taken in Operate when the player
 * is on dep's cell facing depDir. In play mode, any other item is taken in ChkGrabLoot when the
 * player's cell matches the loot's own x and z. The taken flag is set before any wait, so the
 * per-frame checks that test it cannot collect the same item twice.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class loot : MonoBehaviour{

	/// <summary>
	/// Selects the effect: 0 coal adds points, 1 battery adds energy, 2 health adds health, 3
	/// wrench adds pCoal; other values match no branch in Start or Operate and add nothing in
	/// Parse.
	/// </summary>
	public int lootType;
	public bool autoTake;
	public GameObject takeLootSound;

	public bool taken;

	/// <summary>
	/// When set, the loot is collected only from this object's cell with the character facing
	/// depDir, not from the loot's own position; a non-null dep also stops ChkGrabLoot from being
	/// started.
	/// </summary>
	public GameObject dep;
	public int depDir;



	[HideInInspector]
	public allscripts AS;
	[HideInInspector]
	public GameObject AllScripts;
	
	/// <summary>
	/// Every other method reaches the simulation, UI and loot settings through AS, so the scene
	/// must contain an object named "AllScripts" holding an allscripts component.
	/// </summary>
	void Awake(){
	AllScripts = GameObject.Find("AllScripts");
	AS = AllScripts.GetComponentInChildren<allscripts>();
	}
	
	/// <summary>
	/// Runs once; a battery or health item found at 100 or more is left untaken, and Start does not
	/// check it again.
	/// </summary>
	IEnumerator Start () {
		if(autoTake){

			if(lootType == 0){ //coal
					taken = true;
					// Waits 0.6 s before applying the effect, then 0.26 s more with the take sound
					// active before the object is destroyed.
					yield return new WaitForSeconds(0.6f);
					Parse();
					takeLootSound.SetActive(true);
					AS.InterfaceHub.GotPointsFX();
					yield return new WaitForSeconds(0.26f);
					Destroy(gameObject);
			}

			if(lootType == 1){ //battery
				if(AS.sim.pEnergy < 100){
					taken = true;
					print("e loot");
					yield return new WaitForSeconds(0.6f);
					Parse();
					takeLootSound.SetActive(true);
					AS.InterfaceHub.GotPointsFX();
					yield return new WaitForSeconds(0.26f);
					Destroy(gameObject);
				}
			}

			if(lootType == 2){ //health
				if(AS.sim.pHealth < 100){
					taken = true;
					yield return new WaitForSeconds(0.6f);
					Parse();
					takeLootSound.SetActive(true);
					AS.InterfaceHub.GotPointsFX();
					yield return new WaitForSeconds(0.26f);
					Destroy(gameObject);
				}
			}

			if(lootType == 3){ //wrench	
					taken = true;
					yield return new WaitForSeconds(0.6f);
					Parse();
					takeLootSound.SetActive(true);
					AS.InterfaceHub.GotPointsFX();
					yield return new WaitForSeconds(0.26f);
					Destroy(gameObject);
			}
		}
	}

	
	/// <summary>
	/// Starts a fresh Operate coroutine every frame, in the editor too because of
	/// ExecuteInEditMode; the taken checks keep later runs from acting on an item already being
	/// collected.
	/// </summary>
	void Update (){
	StartCoroutine(Operate());
	}

	IEnumerator Operate(){
		// Only the own-cell pickup is limited to play mode; the dep branch below has no such
		// guard.
		if(Application.isPlaying){
			if(!autoTake && dep == null){
			StartCoroutine(ChkGrabLoot());
			}
		}
		
		if(dep != null){
			// Both coordinates must equal dep's exactly and charDir must equal depDir; e.g. dep at
			// (3, 0, 5) with depDir 2 is collected when playerCell is at x 3, z 5 and charDir is
			// 2.
			if(AS.sim.playerCell.position.x == dep.transform.position.x && AS.sim.charDir == depDir && taken == false){
				if(AS.sim.playerCell.position.z == dep.transform.position.z && AS.sim.charDir == depDir && taken == false){		
					if(lootType == 0){ //coal
							taken = true;
							yield return new WaitForSeconds(0.6f);
							Parse();
							takeLootSound.SetActive(true);
							AS.InterfaceHub.GotPointsFX();
							yield return new WaitForSeconds(0.26f);
							Destroy(gameObject);
					}
					if(lootType == 1){ //battery
						if(AS.sim.pEnergy < 100){
							taken = true;
							print("e loot");
							yield return new WaitForSeconds(0.6f);
							Parse();
							takeLootSound.SetActive(true);
							AS.InterfaceHub.GotPointsFX();
							yield return new WaitForSeconds(0.26f);
							Destroy(gameObject);
						}
					}
					if(lootType == 2){ //health
						if(AS.sim.pHealth < 100){
							taken = true;
							yield return new WaitForSeconds(0.6f);
							Parse();
							takeLootSound.SetActive(true);
							AS.InterfaceHub.GotPointsFX();
							yield return new WaitForSeconds(0.26f);
							Destroy(gameObject);
						}
					}
					if(lootType == 3){ //wrench	
							taken = true;
							yield return new WaitForSeconds(0.6f);
							Parse();
							takeLootSound.SetActive(true);
							AS.InterfaceHub.GotPointsFX();
							yield return new WaitForSeconds(0.26f);
							Destroy(gameObject);
					}
				}
			}
		}	
	}
	
	
	/// <summary>
	/// Unlike the other routes, this applies the effect with no delay and skips the energy and
	/// health checks, then destroys the object after 0.27 s.
	/// </summary>
	IEnumerator ChkGrabLoot(){
		if(AS.sim.playerCell.position.x == transform.position.x && taken == false){
			if(AS.sim.playerCell.position.z == transform.position.z && taken == false){
				taken = true;
				Parse();
				takeLootSound.SetActive(true);
				yield return new WaitForSeconds(0.27f);
				Destroy(gameObject);
			}
		}
	}
	
	
	
	
	/// <summary>
	/// Spawns the type's effect prefab, adds the LootHandler amount to the matching stat and bursts
	/// the matching UI particles. Energy and health are clamped to 100 (90 energy plus an amount of
	/// 25 gives 100, not 115); points and pCoal are not capped.
	/// </summary>
	void Parse(){
			switch(lootType){
			case 0: //coal
				Instantiate(AS.LootHandler.L0fx, transform.position, transform.rotation);
				AS.sim.points += AS.LootHandler.cueLootVal;
				AS.InterfaceHub.pointsUIFX.GetComponent<ParticleSystem>().Emit(40);
			
			break;
			case 1: //energy
				Instantiate(AS.LootHandler.L1fx, transform.position, transform.rotation);
				AS.sim.pEnergy += AS.LootHandler.cueElootVal;
				if(AS.sim.pEnergy > 100){
					AS.sim.pEnergy = 100;
				}
				AS.InterfaceHub.energyUIFX.GetComponent<ParticleSystem>().Emit(150);
			break;
			case 2: //health
				Instantiate(AS.LootHandler.L2fx, transform.position, transform.rotation);
				AS.sim.pHealth += AS.LootHandler.cueHlootVal;
				AS.InterfaceHub.healthUIFX.GetComponent<ParticleSystem>().Emit(150);
				if(AS.sim.pHealth > 100){
					AS.sim.pHealth = 100;
				}
			break;
			
			case 3: //Wrench
				Instantiate(AS.LootHandler.L3fx, transform.position, transform.rotation);
				AS.sim.pCoal += AS.LootHandler.cueClootVal;
				AS.InterfaceHub.coalUIFX.GetComponent<ParticleSystem>().Emit(150);
			break;
			}
		
	}
}
