/*
 * Shows a page of up to ten level buttons out of 30, marks each one locked or playable from saved
 * progress, and loads the level whose button is clicked. counter is the 0-based page, which the
 * arrows move between 0 and end_page. showSet rebuilds the buttons starting from the page's first
 * level index.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelector : MonoBehaviour 
{
    private const int end_page = 2;

    public Button[] levelButtons;
    public GameObject leftArrow;
    public GameObject rightArrow;
    public Sprite lokot;
	public Sprite button;
    public GameObject loading;
    public int TotalLvs;
    int counter;
    void Start () 
    {
        leftArrow.SetActive(false);
        counter = 0;
        showSet(counter);


    }

	public void showSet(int start)
	{

		int levelNumber = start;//没页前要显示的关卡数
		int j = levelButtons.Length;// 给循环准备
        for (int i = 0; i < j; i++)
        {
            levelButtons[i].gameObject.SetActive(false);
        }
        // Limits the page to the levels left; on page 2, min(30 - 20, 10) keeps all 10 buttons.
        if (start >= counter * 10)
        {
            j = Mathf.Min(HUDController.TOTAL_LV - counter * 10, 10);// j原来等于10  取较小值  则之后是为余下的关卡数
        }

        for (int i = 0; i < j; i++)
        {

            // start is the 0-based level index, and a level is playable while start does not
            // exceed the saved progress. With progress 3, the levels labeled 1 to 4 are open.
            levelButtons[i].gameObject.SetActive(true);
            //当start的值大于玩家玩过的关卡数时，即没有通过的剩余关卡设置为黑色；
			if (start > SaveController.GetLevels())
			{
                levelButtons[i].image.color = new Color(1f, 1f, 1f, 1f);
                levelButtons[i].GetComponentInChildren<Text>().enabled=false;
                // Child 1 of each button is shown only for locked levels.
                levelButtons[i].transform.GetChild(1).gameObject.SetActive(true);
            }
			else
			{
                levelButtons[i].image.type = Image.Type.Filled;
                levelButtons[i].image.fillCenter = true;
                levelButtons[i].image.color = new Color(1f, 0.925f, 0.317f, 1f);
                levelButtons[i].GetComponentInChildren<Text>().enabled = true;
             
                levelButtons[i].transform.GetChild(1).gameObject.SetActive(false);

            }
			levelNumber++;
            

            // Labels are 1-based, so page 1 starts at index 10 and shows 11 to 20.
            if (levelButtons[i].GetComponentInChildren<Text>() != null)
			{
                //再把关卡每一页应显示的数字赋值给text
                levelButtons[i].GetComponentInChildren<Text>().text = levelNumber + "";
            }
			

			start++;

        }



    }
    
    public void LeftClick()
    {
        
        rightArrow.SetActive(true);
        if (counter > 0)
            counter--;
        else
            counter = 0;
        if (counter == 0)
        {
            leftArrow.SetActive(false);
        }
        showSet(counter * 10);

    }
    public void RightClick()
    {
        
        leftArrow.SetActive(true);
        if (counter < end_page)
            counter++;
        else
            counter = end_page;
        if (counter == end_page)
        {
            rightArrow.SetActive(false);
        }

        showSet(counter * 10);//点击后跳到下一页显示为AA的10
    }
    public void LevelClick(Button button)
    {
		int parsedLevelNumber;
		// The 1-based label is turned back into the level index, so label 11 selects level 10.
		int.TryParse(button.GetComponentInChildren<Text>().text, out parsedLevelNumber);
        //因为AA关卡显示为1-10，BB关卡显示为11-20
        //即每一页显示的关卡数有十个，显示的额尾数有十个
        parsedLevelNumber = parsedLevelNumber - 1;//而AA关卡的值为9，BB为19，所以正好显示每页的关卡编号
        if (parsedLevelNumber <= SaveController.GetLevels())
        {
			if(loading != null)
			{
				loading.SetActive(true);
			}
            SaveController.SaveSelectedLevel(parsedLevelNumber);

			VersionController.LoadVersionScene();
        }
    }

}
