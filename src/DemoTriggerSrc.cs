using UnityEngine;



// Script de início da Demo.

public class DemoTriggerSrc : MonoBehaviour
{

    public GameObject demo;     // Objeto que contém o canvas da Demo.


    private void Start()
    {

    }

    // Se o Player acessar o trigger a Demo será inciada.

    private void OnTriggerEnter(Collider other)
    {
        // Only a Player-tagged collider opens it, and only while the demo is hidden.
        if(other.tag == "Player" && !demo.activeSelf)
        {
            demo.SetActive(true);
        }
    }

}
