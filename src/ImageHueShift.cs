/*
 * Cycles an Image's hue endlessly by driving a shader property on a material copy owned by this
 * object. Awake attaches the copy, Start launches the coroutine, and OnEnable resumes that same
 * coroutine after the object is re-enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageHueShift : MonoBehaviour
{
    [SerializeField]
    private float repeatTime = 1.0f;

    private const string HSVMaterialPath = "Materials/UI/UGUIHSV";
	private Material hsvMaterial;

    private const string ShaderPropNameShiftHue = "_HueShift";

    private const float HueShiftMax = 360.0f;

    private Image BaseImage{
        get{
            if(baseImage == null) { baseImage = GetComponent<Image>(); }
            return baseImage;
            }
        }
    private Image baseImage;

    private IEnumerator colorShiftRoutine;

    private void Awake()
    {
        hsvMaterial = Material.Instantiate(Resources.Load<Material>(HSVMaterialPath));
        BaseImage.material = hsvMaterial;
    }

    private void Start()
    {
        colorShiftRoutine = ColorShiftRoutine();
        StartCoroutine(colorShiftRoutine);
    }

    private void OnEnable()
    {
        // Null on the first enable, which runs before Start; after that the saved enumerator
        // resumes with its own countTime.
        if(colorShiftRoutine != null)
            StartCoroutine(colorShiftRoutine);
    }

    private IEnumerator ColorShiftRoutine()
    {
        float countTime = 0;

        while(true)
        {
            // With repeatTime 2, countTime 0.5 gives 0.25 * 360 = 90 degrees.
            float hueShift = (countTime/ repeatTime) * HueShiftMax;
            hsvMaterial.SetFloat(ShaderPropNameShiftHue, hueShift);

            countTime += Time.deltaTime;
            // Subtracting keeps the overshoot, so a count of 1.1 with repeatTime 1 continues at
            // 0.1.
            if(countTime >= repeatTime){ countTime -= repeatTime; }
            yield return null;
        }
    }
}
