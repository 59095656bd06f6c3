/*
 * Drives the end-of-game stats screen. For each station it fetches a completion fraction, then
 * animates that station's slider from zero to the fraction at its own random speed, recoloring the
 * fill and updating the percent label. It then averages the sliders into a total and assigns a
 * letter grade. EndGame shows the screen and starts the calculation, and F8 restarts it. The
 * stations, sliders and textPercents lists are matched by index, and the per-station state lists
 * are sized in Start, so CalcCityPercent needs Start to have run and needs sliders and
 * textPercents to be at least as long as stations.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameStats : MonoBehaviour
{
    public static GameStats instance;
    public enum StationList {UVUVU,PLUMPTOWN,IMBRYAL,KRAKALAK,VELLYDRY,LALAVILLA,DICKALON }
    public GameObject gameStatsScreen;
    public GameObject BG;
    public Text totalpercentText;
    float totalPercent;
    public Text gradeText;

    public List<Station> stations = new List<Station>();
    public List<Slider> sliders = new List<Slider>();
    public List<Text> textPercents = new List<Text>();

    /// <summary>
    /// stationPercents holds each target fraction rounded to two decimals. currentStationPercents
    /// holds the eased 0 to 1 progress that is multiplied into it.
    /// </summary>
    List<float> stationPercents = new List<float>();
    List<float> currentStationPercents = new List<float>();

    float minAnimateSpeed = 0.2f;
    float maxAnimateSpeed = 0.5f;
    /// <summary>
    /// Per-station animation state: whether the station is still moving, its progress per second,
    /// and its raw linear progress.
    /// </summary>
    List<bool> isAnimating = new List<bool>();
    List<float> animateSpeeds = new List<float>();
    List<float> animateCompletions = new List<float>();

    /// <summary>
    /// True while any station is animating; Update clears it and sets it again each frame.
    /// </summary>
    bool stillAnimating = false;
    void Start()
    {
        instance = this;
        for (int i = 0; i < stations.Count; i++)
        {
            stationPercents.Add(0);
            currentStationPercents.Add(0);
            isAnimating.Add(false);
            animateSpeeds.Add(0);
            animateCompletions.Add(0);
        }
        for (int i = 0; i < stations.Count; i++)
        {
            // Speeds are drawn once here, so each station's bar takes between 2 and 5 seconds
            // every time the animation reruns.
            animateSpeeds[i] = Random.Range(minAnimateSpeed, maxAnimateSpeed);
            currentStationPercents[i] = 0;
            animateCompletions[i] = 0;
        }
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F8))
		{
            CalcCityPercent();
        }
        if (stillAnimating)
		{
            stillAnimating = false;
            for (int i = 0; i < stations.Count;i++)
			{
                if (isAnimating[i])
				{
                    stillAnimating = true;
                    animateCompletions[i] += animateSpeeds[i]*Time.deltaTime;
                    // SmoothStep clamps and eases the linear progress: 0.25 gives about 0.156, 0.5
                    // gives 0.5, and anything at or past 1 gives 1.
                    currentStationPercents[i] = Mathf.SmoothStep(0, 1, animateCompletions[i]);
                    if (animateCompletions[i] >= 1)
                    {
                        isAnimating[i] = false;
                    }
                }
            }
            
        }
        // This also runs on the frame the last station finishes, so every slider reaches its final
        // value before the animation stops on the next frame.
        if (stillAnimating)//If still animating
        {
            AnimatePercents();
        }
    }
    public void EndGame()
	{
        //Show End Screen
        BG.SetActive(true);
        gameStatsScreen.SetActive(true);
        CalcCityPercent();
    }
    void CalcCityPercent()
	{
        totalPercent = 0;
        for (int i = 0; i < stations.Count; i++)
        {
            animateCompletions[i] = 0;
            currentStationPercents[i] = 0;
            // The fraction is rounded to two decimals, so 0.8567 becomes 0.86.
            stationPercents[i] = Mathf.Round(stations[i].GetPercentComplete()*100) / 100;
            sliders[i].value = 0;
        }
        stillAnimating = true;//Start Animations
        
        for (int i = 0; i < stations.Count; i++)
        {
            isAnimating[i] = true;
        }
    }
    void AnimatePercents()
    {
        totalPercent = 0;
        for (int i = 0; i < stations.Count; i++)
        {
            sliders[i].value = currentStationPercents[i] * stationPercents[i];
            // Hue goes from 0 (red) for an empty slider to 90/255 of the wheel (about 127 degrees,
            // green) for a full one.
            Color lerpedColor = Color.HSVToRGB((sliders[i].value * 90) / 255,1f,1f);
            // Each slider needs a child path "Fill Area/Fill" that carries an Image, or this
            // lookup fails.
            sliders[i].transform.Find("Fill Area").Find("Fill").GetComponent<Image>().color = lerpedColor;
            textPercents[i].text = Mathf.Round(sliders[i].value*100).ToString() + "%";
            totalPercent += sliders[i].value;
        }
        // The mean of the slider values becomes a whole percent, so sliders at 0.8 and 0.9 give
        // 85.
        totalPercent /= stations.Count;
        totalPercent = Mathf.Round(totalPercent*100);

        totalpercentText.text = totalPercent.ToString() + "% complete!";
		// The grade checks are independent ifs, so each threshold that is met overwrites the text
		// and the highest passing one wins. Color changes only at each letter's minus grade and
		// carries over to its plain and plus grades, so a total of 85 shows "B" in the B- color.
		if (totalPercent >= 0)
		{
            gradeText.text = "F-";
            gradeText.color = Color.red;
        }
        if (totalPercent >= 53)
        {
            gradeText.text = "F";
            
        }
        if (totalPercent >= 56)
        {
            gradeText.text = "F+";
            
        }
        if (totalPercent >= 60)
        {
            gradeText.text = "D-";
            gradeText.color = new Color(255 / 255f, 120/255f, 0 / 255f);
        }
        if (totalPercent >= 63)
        {
            gradeText.text = "D";
            
        }
        if (totalPercent >= 66)
        {
            gradeText.text = "D+";
            
        }
        if (totalPercent >= 70)
        {
            gradeText.text = "C-";
            gradeText.color = new Color(255/255f, 191 / 255f, 0 / 255f);
        }
        if (totalPercent >= 73)
        {
            gradeText.text = "C";
            
        }
        if (totalPercent >= 76)
        {
            gradeText.text = "C+";
            
        }
        if (totalPercent >= 80)
        {
            gradeText.text = "B-";
            gradeText.color = new Color(222 / 255f, 255 / 255f, 0 / 255f);
        }
        if (totalPercent >= 83)
        {
            gradeText.text = "B";
            
        }
        if (totalPercent >= 86)
        {
            gradeText.text = "B+";
            
        }
        if (totalPercent >= 90)
        {
            gradeText.text = "A-";
            gradeText.color = new Color(0, 255 / 255f, 0 / 255f);
        }
        if (totalPercent >= 93)
        {
            gradeText.text = "A";
            
        }
        if (totalPercent >= 96)
        {
            gradeText.text = "A+";
            
        }
    }
}
