/*
 * Plays the user's spoken warning to the passenger named by target and, after 2.5 seconds, makes
 * that passenger drop their luggage. Start finds the passenger and starts the WarnAndDrop
 * coroutine. The coroutine picks a clip and an English or Italian subtitle, waits, then spawns a
 * physics copy of the carried luggage, hides the original and clears hasLuggage. Update marks the
 * behaviour completed as soon as hasLuggage is false, so completion follows the drop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WarnLuggagerBehavior : MelmevelBehavior {

    AudioSource myAudioSource;

    Passenger luggager;


    void Start() {
        
        myAudioSource = GetComponent<AudioSource>();
        
        luggager = GameObject.Find(target).GetComponent<Passenger>();

		StartCoroutine(WarnAndDrop());
    }

    IEnumerator WarnAndDrop() {



		// Under this manager subtype the clip depends on the passenger's object name: two names
		// get their own lines, and any other name gets the generic one. Other managers always use
		// a single clip.
		if(SimulationManager.simulationManagerInstance is SMForERJ145AbortedTakeOff)
		{
			if(luggager.name.Equals("Luggager 8B")) {
	            myAudioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/Shared/English/User_WarnLuggager_3");
	            myAudioSource.loop = false;
	            myAudioSource.Play();
	            // Subtitles appear only when enabled and a SubtitleManager instance exists;
	            // Italiano selects Italian text, and any other language selects English.
	            if(SimulationManager.simulationManagerInstance.useSubtitles && SubtitleManager.subtitleManagerInstance) {
	                if(SimulationManager.simulationManagerInstance.subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano) {
	                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non hai sentito? Lascia tutti i tuoi bagagli!");
	                }
	                else {
	                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Haven't you heard? Leave all your luggage behind!");
	                }
	            }			
			}
			else if(luggager.name.Equals("Luggager 10B")) {
	            myAudioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/Shared/English/User_WarnLuggager_2");
	            myAudioSource.loop = false;
	            myAudioSource.Play();
	            if(SimulationManager.simulationManagerInstance.useSubtitles && SubtitleManager.subtitleManagerInstance) {
	                if(SimulationManager.simulationManagerInstance.subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano) {
	                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Ehi, tu, lascia il bagaglio! Corri! Veloce!");
	                }
	                else {
	                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Hey, you, don't take the luggage! Run! Fast!");
	                }
	            }			
			}
			else {
	            myAudioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/Shared/English/User_WarnLuggager_1");
	            myAudioSource.loop = false;
	            myAudioSource.Play();
	            if(SimulationManager.simulationManagerInstance.useSubtitles && SubtitleManager.subtitleManagerInstance) {
	                if(SimulationManager.simulationManagerInstance.subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano) {
	                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Lascia il bagaglio! Ci rallenti tutti!");
	                }
	                else {
	                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Leave your luggage! You are slowing down everyone!");
	                }
	            }			
			}
		}
		else
		{
	        myAudioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/Shared/English/User_WarnLuggager");
	        myAudioSource.loop = false;
	        myAudioSource.Play();
	        if(SimulationManager.simulationManagerInstance.useSubtitles && SubtitleManager.subtitleManagerInstance) {
	            if(SimulationManager.simulationManagerInstance.subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano) {
	                SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Lascia il bagaglio! Ci rallenti tutti!");
	            }
	            else {
	                SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Leave your luggage! You are slowing down everyone!");
	            }
	        }
		}


        // The wait lets the warning be heard before the luggage falls.
        yield return new WaitForSeconds(2.5f);

        // The luggage is found along a fixed bone path under the passenger's right hand. If any
        // name on the path differs, Find returns null and reading gameObject throws.
        GameObject luggage = luggager.transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal").gameObject;

        // The copy is placed at the held luggage's world position and rotation with no parent. It
        // then gets unit scale, an enabled collider and a gravity Rigidbody so that it falls on
        // its own.
        GameObject luggageNew = (GameObject)Object.Instantiate(luggage, luggage.transform.position, luggage.transform.rotation);
        luggageNew.transform.localScale = new Vector3(1, 1, 1);
        luggageNew.GetComponent<Collider>().enabled = true;
        Rigidbody rb = luggageNew.AddComponent<Rigidbody>();
        rb.useGravity = true;

        // Hiding the hand-held original leaves only the falling copy visible.
        luggage.SetActive(false);

		luggager.hasLuggage = false;
    }

    void Update()
    {
		// completed stays false during the 2.5 s wait and becomes true on the first frame after
		// the drop clears hasLuggage.
		if( !luggager.hasLuggage)
		{
			completed = true;
		}
    }

    /// <summary>
    /// Adds nothing of its own to the base teardown.
    /// </summary>
    public override void SafelyDestroy() {
        
        
        base.SafelyDestroy();
    }

    
}
