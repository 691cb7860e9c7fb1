/*
 * Plays and stops scene background music. In the Home and Config scenes it plays the Bgm1 source
 * and queues Bgm2 behind it. In Exam it plays the single Bgm source, and other scenes get no
 * music. BgmStart reruns that choice, and BgmStop mutes and stops the Bgm1/Bgm2 pair.
 */
using UnityEngine;
using System.Collections;

public class BgmCtrl : MonoBehaviour {

    // Use this for initialization
    void Start () {

        Debug.Log("BgmCtrl Start");

        StartCoroutine( "AudioPlay" );
    }

    private IEnumerator AudioPlay() {

        Debug.Log("IEnumerator AudioPlay");

        if( Application.loadedLevelName == "Home" || Application.loadedLevelName == "Config" ) {

            // A stored value above 0 means sound is disabled, so the coroutine ends without
            // touching either source.
            if( Singleton<SystemCtrl>.instance.GetConfigDisableSound() > 0 ) {
                yield break;
            }

            Debug.Log("IEnumerator AudioPlay 2");

            GameObject audioSource1Obj = GameObject.Find ("Bgm1");
            GameObject audioSource2Obj = GameObject.Find ("Bgm2");

            Debug.Log("IEnumerator AudioPlay 3");

            if ( audioSource1Obj != null && audioSource2Obj != null ) {
                Debug.Log("AudioPlay start");

                AudioSource audioSource1 = audioSource1Obj.GetComponent<AudioSource>();
                AudioSource audioSource2 = audioSource2Obj.GetComponent<AudioSource>();

				// Returning when either source is playing keeps a repeated BgmStart call, such as
				// one from the sound-on button, from restarting the music.
				if( audioSource1.isPlaying || audioSource2.isPlaying ) {
					yield break;
				}

                audioSource1.mute = false;
                audioSource2.mute = false;

                audioSource1.Play();
                // Bgm2 is delayed by the first clip's length in samples, read at 44100 Hz. For
                // example, a 441000-sample clip delays Bgm2 by ten seconds, so a 44.1 kHz Bgm1 has
                // just finished when Bgm2 begins.
                audioSource2.Play((ulong)audioSource1.clip.samples);
                Debug.Log("AudioPlay end");
            }
        } else if( Application.loadedLevelName == "Exam" ) {
            GameObject audioSource1Obj = GameObject.Find ("Bgm");

            AudioSource audioSource1 = audioSource1Obj.GetComponent<AudioSource>();
            audioSource1.mute = false;
            audioSource1.Play();
        }
    }

    // Update is called once per frame
    void Update () {

    }

    public void BgmStart() {
        StartCoroutine( "AudioPlay" );
    }

    public void BgmStop() {

        GameObject audioSource1Obj = GameObject.Find ("Bgm1");
        GameObject audioSource2Obj = GameObject.Find ("Bgm2");

        // Both sources are needed; if either object is missing, neither is stopped.
        if( audioSource1Obj == null || audioSource2Obj == null ) {
            return;
        }

        AudioSource audioSource1 = audioSource1Obj.GetComponent<AudioSource>();
        AudioSource audioSource2 = audioSource2Obj.GetComponent<AudioSource>();

        audioSource1.mute = true;
        audioSource2.mute = true;

        audioSource1.Stop();
        audioSource2.Stop();
    }
}
