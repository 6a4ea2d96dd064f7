/*
 * Common base for views. Awake gathers the child ZLReactor components and creates a GlobalBox from
 * Resources if none exists yet. It then caches the AppData, SoundManager and CustomInput
 * singletons that Start and subclasses read.
 */
using System.Collections.Generic;
using ZalneLia.Extension.UIComponent;
using ZalneLia.Foundation;

public class BaseView : ZLView
{
    protected AppData appData;
    protected SoundManager soundManager;

    protected List<ZLReactor> reacterList;
    protected CustomInput customInput;
    protected InputDef.InputType currentInputType;

    protected override void Awake()
    {
        base.Awake();

        // GetComponentsInChildren includes this object but skips inactive children, so only
        // reactors active at Awake are listed.
        reacterList = new List<ZLReactor>(transform.GetComponentsInChildren<ZLReactor>());

        if (ZLSingletonBehaviour<GlobalBox>.IsExistInstance == false)
        {
            var prefab = UnityEngine.Resources.Load<GlobalBox>("Prefabs/Globalbox");
            var instance = UnityEngine.Object.Instantiate<GlobalBox>(prefab);
            instance.Initialize();
            // Renaming drops the "(Clone)" suffix that Unity adds to instantiated objects.
            instance.name = instance.GetType().Name;
        }

        appData = AppData.Instance;
        soundManager = SoundManager.Instance;
        customInput = CustomInput.Instance;
    }

    protected virtual void Start()
    {
        currentInputType = customInput.InputType;
        ChangeLanguage();
    }

    protected virtual void OnDestroy()
    {
        reacterList?.Clear();
        reacterList = null;
    }

    public virtual void ChangeLanguage() { }

    public virtual void Open()
    {
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }

    public virtual void Switch()
    {
        // Toggles on activeSelf, the object's own flag, not on whether a parent hides it.
        gameObject.SetActive(!gameObject.activeSelf);
    }
}
