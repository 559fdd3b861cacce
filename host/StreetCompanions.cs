// The street's companions, past the doorbell while not yet adopted: the stray dog (x 33), who follows once
// the player is near and offers to talk after a while, and Dronno (x 35), who follows and offers to talk
// once it flies into its trigger (x 39). Each one's talk is a conversation whose answer adopts it or not.
// The street's end leads home (the scene the outro skips on the last day); home leads to DayAdvance.
using Fungus;
using Headliner;
using Headliner.AI;
using Headliner.FungusOp;
using HeadlinerEp2;
using HeadlinerEp2.AI;
using UnityEngine;
using UnityEngine.AI;

namespace Host
{
	public static partial class Scenes
	{
		static void StreetCompanions(CMStreetLogic logic)
		{
			logic._NextScene = "Home";
			GameObject strays = Obj("Strays");
			Add<CMChildrenScriptEvaluator>(strays);
			StrayDog(Obj("_DogAdopted==0", strays));
			StrayDronno(Obj("_DronnoAdopted==0", strays));
			// The corner's scene (host/StreetLifeScene.cs, by Dronno's trigger) leaves them be.
			GameObject corner = GameObject.Find("CornerScene");
			foreach (CMStreetNPC who in strays.GetComponentsInChildren<CMStreetNPC>())
			{
				corner.GetComponent<CMOnActivateIdleAllNPCs>()._ExcludeList.Add(who.gameObject);
				corner.GetComponentInChildren<CMOnActivateDestroyAllNPCs>(true)._ExcludeList.Add(who.gameObject);
			}
		}

		/// <summary>A companion's zone: small, riding along with it (so the player walks up to it to talk), off until it offers.</summary>
		static CMStreetInteractZone CompanionZone(GameObject companion, string name, GameObject convoPrefab)
		{
			GameObject zone = Obj(name, companion);
			Add<BoxCollider>(zone, c => { c.isTrigger = true; c.center = new Vector3(0f, 1f, 0f); c.size = new Vector3(1.5f, 2f, 4f); });
			GameObject outer = Obj("OuterIcon", zone);
			outer.transform.localPosition = new Vector3(0f, 2.5f, 0f);
			Add<BoxCollider>(outer);
			GameObject inner = Obj("InnerIcon", outer);
			CMStreetInteractZone z = Add<CMStreetInteractZone>(zone, iz =>
			{
				iz._OuterIcon = Add<SpriteRenderer>(outer, s => s.sprite = new Sprite());
				iz._InnerIcon = Add<SpriteRenderer>(inner, s => s.sprite = new Sprite());
				iz._SourceGO = companion;
				iz._SpawnPrefab = convoPrefab;
			});
			zone.SetActive(false);
			return z;
		}

		static void StrayDog(GameObject parent)
		{
			GameObject dog = At(Obj("StrayDog", parent), 33f, 0f, 1f);
			Add<CapsuleCollider>(dog, c => { c.center = new Vector3(0f, 0.3f, 0f); c.radius = 0.3f; });
			Add<NavMeshAgent>(dog, a => { a.speed = 3.5f; a.stoppingDistance = 1.5f; });
			Add<Animator>(Obj("Model", dog));
			Add<CMStreetNPC>(dog, n => n._CanPanic = false);
			CMHeadlinerEp2StreetAI_Dog ai = Add<CMHeadlinerEp2StreetAI_Dog>(dog, d => d._InteractStartWaitTime = 2f);
			Add<CMStreetCompAIBrain>(dog, b => { b._DefaultState = ai; b._PickRandomDefaultState = false; });
			DoggoSounds(Add<CMHeadlinerEp2CompDoggo>(dog));
			CMStreetInteractZone zone = CompanionZone(dog, "izStrayDog", AdoptConvoPrefab("convoStrayDog", FungusCharacter("Dog"), "_DogAdopted=1",
				"Woof! Woof!", "Hey there, little one. No collar? Nobody waiting for you?", "Come on then. You're with me now.", "Sorry, buddy. Not today."));
			zone._ActivatedCallback = new UnityEngine.Events.UnityEvent();
			zone._ActivatedCallback.AddPersistentListener(ai, "OnConvoStarted");
			ai._myInteractZone = zone.gameObject;
		}

		static void DoggoSounds(CMHeadlinerEp2CompDoggo doggo)
		{
			doggo._sfxBark = new[] { AudioClip.Create("sfxDogBark0", 22050, 1, 44100, false), AudioClip.Create("sfxDogBark1", 22050, 1, 44100, false) };
			doggo._sfxWhimper = new[] { AudioClip.Create("sfxDogWhimper0", 44100, 1, 44100, false) };
			doggo._sfxAngry = new[] { AudioClip.Create("sfxDogGrowl0", 44100, 1, 44100, false) };
		}

		static void StrayDronno(GameObject parent)
		{
			GameObject dronno = At(Obj("Dronno", parent), 35f, 0f, 1f);
			Add<SphereCollider>(dronno, c => { c.center = new Vector3(0f, 2f, 0f); c.radius = 0.3f; });
			Add<NavMeshAgent>(dronno, a => { a.speed = 4f; a.stoppingDistance = 3f; });
			Add<Animator>(Obj("Model", dronno));
			Add<CMStreetNPC>(dronno, n => n._CanPanic = false);
			GameObject trigger = At(Obj("DronnoOffersTrigger", parent), 39f);
			Add<BoxCollider>(trigger, c => { c.isTrigger = true; c.center = new Vector3(0f, 2f, 0f); c.size = new Vector3(2f, 4f, 10f); });
			CMHeadlinerEp2StreetAI_Dronno_Streets ai = Add<CMHeadlinerEp2StreetAI_Dronno_Streets>(dronno, d => d._InterctStartTrigger = trigger);
			// While it talks it hovers where it is: a cut-scene state that leaves its agent alone.
			CMStreetAI_CutSceneControlled hover = Add<CMStreetAI_CutSceneControlled>(dronno, h => h._StopNavMeshAgent = false);
			Add<CMStreetCompAIBrain>(dronno, b => { b._DefaultState = ai; b._PickRandomDefaultState = false; });
			Add<CMHeadlinerEp2CompBrain_Dronno>(dronno, d => d._ConvoAiState = hover);
			CMStreetInteractZone zone = CompanionZone(dronno, "izDronno", AdoptConvoPrefab("convoDronno", FungusCharacter("Dronno"), "_DronnoAdopted=1",
				"BZZT. UNIT DRONNO. OWNER NOT FOUND.", "A lost drone? Where did you come from?", "Fine, tag along. Just don't film me.", "Go home, little drone."));
			zone._ActivatedCallback = new UnityEngine.Events.UnityEvent();
			zone._ActivatedCallback.AddPersistentListener(ai, "OnConvoStarted");
			ai._myInteractZone = zone.gameObject;
		}

		/// <summary>
		/// A companion's conversation on the Fungus stage: it speaks, the player answers, then the choice:
		/// take it (the adopting script) or leave it; both end with OnFungusFinished.
		/// </summary>
		static GameObject AdoptConvoPrefab(string name, Character companion, string adoptScript, string greeting, string question, string take, string leave)
		{
			GameObject go = Engine.NewPrefab(name);
			Add<Flowchart>(go);
			Add<CMHeadlinerEp2StreetFungusController>(go);
			Character player = FungusCharacter("Player");
			Block start = FungusBlock(go, "Start"), adopt = FungusBlock(go, "Adopt"), reject = FungusBlock(go, "Reject");
			start.CommandList.AddRange(new Command[]
			{
				Add<FungusSetDefaultSayDialogue>(go),
				FungusSay(go, companion, greeting),
				FungusSay(go, player, question),
				Add<Menu>(go, m => { m.text = "Take it home."; m.targetBlock = adopt; }),
				Add<Menu>(go, m => { m.text = "Leave it."; m.targetBlock = reject; }),
			});
			adopt.CommandList.AddRange(new Command[]
			{
				Inspector(Add<FungusScenarioVarScript>(go), "_Script", adoptScript),
				FungusSay(go, player, take),
				FungusCall(go, go, "OnFungusFinished"),
			});
			reject.CommandList.AddRange(new Command[]
			{
				FungusSay(go, player, leave),
				FungusCall(go, go, "OnFungusFinished"),
			});
			Add<GameStarted>(go).ParentBlock = start;
			return go;
		}
	}
}
