/*
 * Waits three seconds of scaled time after the splash scene starts, then loads the scene named
 * Game in single mode, which replaces the splash scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class loadMainScene : MonoBehaviour
{



    //BU KAPILIŞ EKRANINI AÇIP BİR SÜRE İÇİNDE OYUN SAHNESİNE ATIYOR


    IEnumerator Start()
    {
        yield return new WaitForSeconds(3);

        SceneManager.LoadScene("Game");
    }
}
