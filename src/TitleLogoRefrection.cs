/*
 * Makes a UI Image's reflect shader sweep a highlight every four seconds by driving _Distortion
 * from a looping timer. Awake gives the Image its own material copy, and Start launches the
 * endless coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class TitleLogoRefrection : MonoBehaviour
{
    private const string ShaderKeyDistortion = "_Distortion";

    private const float LoopTime = 4.0f;

    private const float LightTime = 0.5f;

    private Material reflectMaterial;

    private Image imgLogo;

    void Awake()
    {
        imgLogo = GetComponent<Image>();

        // A copy, so setting the float changes only this logo and not the loaded asset.
        reflectMaterial = Instantiate(Resources.Load<Material>("Materials/UI/UGUIReflect"));
        imgLogo.material = reflectMaterial;
    }

    void Start()
    {
        StartCoroutine(ReflectRoutine());
    }

    IEnumerator ReflectRoutine()
    {
        float countTime = 0;
        while (true)
        {
            countTime += Time.deltaTime;
            if(countTime > LoopTime)
            {
                countTime = 0;
            }

            // Example: at 0.25 s the value is 0.5; after 0.5 s it drops below 0 until the reset.
            float val = countTime / LightTime;
            reflectMaterial.SetFloat(ShaderKeyDistortion, 1 - val);
            yield return null;
        }
    }
}
