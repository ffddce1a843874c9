/*
 * An automatic hitscan weapon with the same firing, reload, effects and drop logic as the pistol.
 * Its Use has no mouse-button check, though, so each call attempts a shot and fireRate alone
 * spaces the shots. It damages whatever Shootable the parent camera's ray reaches within
 * weaponRange. Its clipSize is set in the Inspector, and it is thrown harder when dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Rifle : Usable
{
    public Image hitmarker;
    public float fireRate = 0.25f;
    public float weaponRange = 50f;
    public float weaponDamage = 15f;
    /// <summary>
    /// Time.time after which the next shot is allowed; it starts at 0.
    /// </summary>
    float nextFire;
    public AudioClip hitMarkerEffect;
    public AudioClip fireSoundEffect;
    public AudioClip reloadingSoundEffect;
    LineRenderer laserLine;
    Transform barrelEnd;
    Light muzzleFlash;
    Transform camera;
    /// <summary>
    /// Set while PlayReloadSound runs; it blocks firing and further reloads and makes the ammo text
    /// "---".
    /// </summary>
    bool isReloading;
    int clipCount;
    WaitForSeconds shotDuration = new WaitForSeconds(0.05f);
    /// <summary>
    /// Read in Start to fill the clip, so Inspector changes apply from spawn.
    /// </summary>
    public int clipSize = 15;
    public GameObject pickupPrefab;

    void Start()
    {
        laserLine = GetComponent<LineRenderer>();
        barrelEnd = transform.Find("Exit");
        muzzleFlash = transform.Find("Flash").GetComponent<Light>();
        // Assumes the rifle is parented to the camera; rays and sounds use its position.
        camera = transform.parent;
        hitmarker = GameObject.Find("Canvas").transform.Find("HitMarker").GetComponent<Image>();
        clipCount = clipSize;

    }

    void OnDestroy()
    {
    }


    public override void Use()
    {
        if(Time.time > nextFire && clipCount > 0 && !isReloading)
        {
            clipCount -= 1;
            // With fireRate 0.25, a caller invoking Use every frame gets at most four shots per
            // second.
            nextFire = Time.time + fireRate;
            PlayFireSound();
            StartCoroutine(ShotEffect());
            StartCoroutine(FlashEffect());

            Vector3 rayOrigin = barrelEnd.position;

            laserLine.SetPosition(0, barrelEnd.position);
            RaycastHit hit;


            // The hit is decided along the camera's view while the tracer is drawn from the
            // barrel, so the line meets the aimed point.
            if(Physics.Raycast(camera.transform.position, camera.transform.forward, out hit, weaponRange))
            {
                laserLine.SetPosition (1, hit.point);
                Shootable target = hit.collider.gameObject.GetComponent<Shootable>();

                if (target)
                {
                    target.Damage(weaponDamage);
                    PlayHitSound();
                    StartCoroutine(HitMarker());
                }
            }
            else
            {
                // On a miss the tracer ends weaponRange along the rifle's forward axis.
                laserLine.SetPosition (1, rayOrigin + (transform.forward * weaponRange));
            }
        }
        else if(clipCount == 0 && !isReloading)
        {
            isReloading = true;
            StartCoroutine(PlayReloadSound());
        }
    }
    public override void Reload()
    {
        // A full clip or a running reload makes this call do nothing.
        if(clipCount != clipSize && !isReloading)
        {
            isReloading = true;
            StartCoroutine(PlayReloadSound());
        }
    }
     public override void Drop()
    {
        // Turns the pickup 160 degrees about up and tilts it 20 degrees about forward, relative to
        // the held pose.
        Quaternion rot = transform.rotation * Quaternion.Euler(Vector3.up * 160) * Quaternion.Euler(Vector3.forward * 20);
        GameObject pickup = Instantiate(pickupPrefab, transform.position, rot);
        // The prefab's first child holds the Rigidbody; a force of 1500 and a torque of -180 are
        // twice the pistol's values.
        Rigidbody rb = pickup.transform.GetChild(0).GetComponent<Rigidbody>();
        rb.AddForce(transform.forward * 1500f);
        rb.AddTorque(transform.up * -180f);
        Destroy(gameObject);
    }
    IEnumerator PlayReloadSound()
    {
        GameObject audio = new GameObject("TempAudio");
        audio.transform.position = camera.transform.position;
        AudioSource reloadSound = audio.AddComponent<AudioSource>();
        reloadSound.clip = reloadingSoundEffect;
        reloadSound.volume = 0.25f;
        reloadSound.priority = 10;
        reloadSound.Play();
        GameObject.Destroy(audio, reloadingSoundEffect.length);
        // The clip refills only after the whole reload sound has played.
        yield return new WaitForSeconds(reloadingSoundEffect.length);
        clipCount = clipSize;
        isReloading = false;
    }
    void PlayFireSound()
    {
        GameObject audio = new GameObject("TempAudio");
        audio.transform.position = camera.transform.position;
        AudioSource fireSound = audio.AddComponent<AudioSource>();
        fireSound.clip = fireSoundEffect;
        fireSound.volume = 0.25f;
        fireSound.priority = 10;
        fireSound.Play();
        GameObject.Destroy(audio, fireSoundEffect.length);
    }
    void PlayHitSound()
    {
        GameObject audio = new GameObject("TempAudio");
        audio.transform.position = camera.transform.position;
        AudioSource hitSound = audio.AddComponent<AudioSource>();
        hitSound.clip = hitMarkerEffect;
        hitSound.volume = 1f;
        hitSound.priority = 10;
        hitSound.Play();
        GameObject.Destroy(audio, hitMarkerEffect.length);
    }
    IEnumerator HitMarker()
    {
        hitmarker.enabled = true;
        yield return new WaitForSeconds(0.05f);
        hitmarker.enabled = false;
    }
    IEnumerator FlashEffect()
    {
        muzzleFlash.enabled = true;
        yield return new WaitForSeconds(0.025f);
        muzzleFlash.enabled = false;
    }
    IEnumerator ShotEffect()
    {
        laserLine.enabled = true;
        yield return shotDuration;
        laserLine.enabled = false;
    }
    public override string GetAmmoString()
    {
        // While reloading, the readout is "---" instead of, for example, 15/15.
        if(isReloading)
        {
            return "---";
        }
        return clipCount + "/" + clipSize;
    }
}
