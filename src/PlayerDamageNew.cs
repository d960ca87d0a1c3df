/*
 * Applies damage to the player and handles death. ApplyDamage forwards to PlayerDamage, which
 * lowers the shared StaticManager.HP, plays a pain sound, spawns a blood effect placed relative to
 * the camera, and updates the HP text and bar on CNController. When HP drops to zero or below, it
 * is clamped to zero and saved to PlayerPrefs, and Die runs. Die swaps the player for
 * deadReplacement and, two seconds later, hides the main camera and shows the game-over panel.
 * Once the player is dead, isDie makes any further damage calls return at once.
 */
using System.Collections;
using UnityEngine;

public class PlayerDamageNew : MonoBehaviour
{
    public AudioClip painSound;
    public AudioClip die;
    public Transform deadReplacement;
    public GameObject damageTexture;
    public GameObject bloodParticle;
    private bool isDie;
    private Transform transCam;
    private void Start()
    {
        transCam = GameObject.FindWithTag("MainCamera").transform;
        isDie = false;
    }

    private void ApplyDamage(int damage)
    {
        PlayerDamage(damage);
    }

    private void PlayerDamage(int damage)
    {
        if (isDie) return;

        StaticManager.HP -= damage;
        GetComponent<AudioSource>().PlayOneShot(painSound, 1.0f);
        // Rotates a local offset by the camera's rotation. The offset has x in [-0.5, 0.5], y in
        // [-2, -1.8] and z of 1, so it points forward and down from the view.
        Vector3 direction = transCam.rotation * new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-2, -1.8f), 1);
        // The horizontal offset is twice direction's x and z, and the height is 2.5 plus
        // direction.y. For example, with a camera turned only in yaw and y of -1.9, the effect
        // sits about 0.6 above the player's origin.
        Instantiate(bloodParticle, transform.position + new Vector3(direction.x, 2.5f, direction.z) + direction, transCam.rotation);
        if (StaticManager.HP <= 0)
        {
            StaticManager.HP = 0;
            Die();
            isDie = true;
            PlayerPrefs.SetInt("HP", StaticManager.HP);
            PlayerPrefs.Save();
            StaticManager.setInfoWeapons();
        }

        CNController.textHP.text = string.Empty + StaticManager.HP + "/1600";
        // The float cast avoids integer division. For example, 400 HP gives an x scale of 0.25.
        CNController.rectHP.localScale = new Vector3(((float)StaticManager.HP) / 1600, 1, 1);
    }

    private void Die()
    {
        if (die)
            AudioSource.PlayClipAtPoint(die, transform.position);

        // The result includes this object and its active children, this component among them, so
        // all behaviour found here stops together.
        Component[] components =
            gameObject.GetComponentsInChildren(typeof (MonoBehaviour));
        foreach (Component component in components)
        {
            var script = component as MonoBehaviour;
            if (script)
                script.enabled = false;
        }

        var renderers = gameObject.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            renderer.enabled = false;
        }

        // The corpse object takes over the player's exact position and rotation.
        deadReplacement.gameObject.SetActive(true);
        deadReplacement.position = transform.position;
        deadReplacement.rotation = transform.rotation;
        StartCoroutine(showGameOver());
    }

    IEnumerator showGameOver()
    {
        yield return new WaitForSeconds(2);
        GameObject.FindWithTag("MainCamera").SetActive(false);
        GameObject.Find("Canvas").transform.Find("PanelGameOver").gameObject.SetActive(true);
    }

public static event System.Action showInterstitial;
    private void Update()
    {
        
    }
}
