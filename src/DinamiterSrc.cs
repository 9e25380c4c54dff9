using System.Collections;
using UnityEngine;



//Controle de lançamento de Dinamite.

public class DinamiterSrc : MonoBehaviour
{

    public GameObject dinamite;             // A Dinamite

    private Animator anim;
    private bool run;


    private void Start()
    {
        // Pega o componente animator.
        anim = GetComponent<Animator>();
    }

    /// <summary>
    /// One throw takes 1 + 0.3 + 0.4 + 1 s plus a wait of 3, 4 or 5 s, so 5.7 to 7.7 s per cycle.
    /// The loop never ends. The throw force is scaled by the physics step, not the frame time, so its
    /// strength is the same at any frame rate.
    /// </summary>
    IEnumerator Lancar()
    {
        while (true)
        {
            // Espera 1 segundo.
            yield return new WaitForSeconds(1);

            // Toca a animação e som de acender a dinamite.
            anim.SetBool("Wake", true);
            GetComponents<AudioSource>()[0].Play();


            // Espera 0,3 segundos.
            yield return new WaitForSeconds(0.3f);

            // Toca a animação do lançamento e som de lançamento
            anim.SetBool("Throw", true);
            // The throw sound starts 0.2 s into the 0.4 s wait, before the dynamite spawns.
            GetComponents<AudioSource>()[1].PlayDelayed(0.2f);


            // Espera 0,4 segundos.
            yield return new WaitForSeconds(0.4f);

            // Cria uma Dinamite a partir do OBJ Dinamite da cena.
            GameObject dn = Instantiate(dinamite, transform.position + new Vector3(0, 0.8f, 0), transform.rotation);

            // Recebe o Rigidbody da Dinamite criada.
            Rigidbody rig = dn.GetComponent<Rigidbody>();

            // Adiciona uma força na Dinamite criada.
            rig.AddForce(transform.forward * 11000f * Time.fixedDeltaTime);


            // Espera 1 segundo.
            yield return new WaitForSeconds(1);

            // Desativa a animação do lançamento e acender.
            anim.SetBool("Throw", false);
            anim.SetBool("Wake", false);
            GetComponents<AudioSource>()[0].Play();


            // Espera um tempo entre 3 e 5 segundos.
            yield return new WaitForSeconds(Random.Range(3, 6));

        }

    }



    // Se o OBJ player tocar o trigger a funcionalidade de Ataque será acionada.

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" && run == false)
        {
            // Set before the coroutine starts, so a later trigger entry never starts a second
            // loop.
            run = true;

            // Coroutine de Ataque.
            StartCoroutine("Lancar");
        }
    }
}
