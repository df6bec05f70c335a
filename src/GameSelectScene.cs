/*
 * Sets up the play scene on Awake from the saved choices. It activates the selected level, or
 * level 3 in free mode, picks a skybox, spawns the selected vehicle at that level's
 * CarStartPostion and hands its CarControl to the mobile controller. The static _instanced lets
 * other scripts reach this object and, through GetCurControll, the LevelController at the selected
 * level index.
 */
using UnityEngine;

public class GameSelectScene : MonoBehaviour {

    public GameObject[] levels;

    public Material[] SkyBoxes;
    public EdyMobileController edyMobileCtrl;
    public static GameSelectScene _instanced;
    public GameObject obj;

    /// <summary>
    /// Level indices listed here use the desert skybox (1) or the snow skybox (2); all other levels
    /// use skybox 0.
    /// </summary>
    private int[] DesertLevelIndxs = new int[] { 6, 13, 21, 28, 41, 53 , 0,9,14,17,24,25,33,34,38,40,56,54,58,44};
    private int[] SnowLevelIndxs = new int[] { 3, 8, 16, 23, 31, 45, 57, 5, 10, 19, 20, 27, 30, 36, 46, 48, 50, 51 ,59,42,43};

    public void destory()
    {
        Destroy(obj);
    }

    public LevelController GetCurControll()
    {
        return levels[SaveController.GetSelectedLevel()].GetComponent<LevelController>();
    }

    void Awake()
    {
        _instanced = this;
        int idx = SaveController.GetSelectedLevel();
        int envoriment = 0; // 0 default  1 yellow 2 snow 
        foreach (int yellowIdx in DesertLevelIndxs)
        {
            if (idx == yellowIdx)
            { envoriment = 1; break; }
        }
        // The snow list is checked second, so an index found in both lists would get skybox 2.
        foreach (int snowIdx in SnowLevelIndxs)
        {
            if (idx == snowIdx)
            { envoriment = 2; break; }
        }


        if (SaveController.IsFreeMode())
        {
            // Free mode always uses level 3 with skybox 2 and ignores the environment lookup.
            levels[3].SetActive(true);
            RenderSettings.skybox = SkyBoxes[2];
        }
        else 
        {
            levels[SaveController.GetSelectedLevel()].SetActive(true);
            RenderSettings.skybox = SkyBoxes[envoriment];
        }

        obj = GameObject.Instantiate(VersionController.instance.RunningCars[SaveController.GetSelectedVehicle()]);
        // Parenting to CarStartPostion and zeroing the local pose puts the car exactly on the
        // start marker of the level shown.
        obj.transform.parent = levels[SaveController.IsFreeMode() ? 3 : SaveController.GetSelectedLevel()].transform.Find("CarStartPostion").transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        edyMobileCtrl.car_control = obj.GetComponent<CarControl>();
    }
}
