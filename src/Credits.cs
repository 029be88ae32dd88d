/*
 * Shows one credits slide at a time, with arrow buttons that step through the slides with
 * wrap-around and a button that loads the Title scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Credits : MonoBehaviour
{
    public List<GameObject> slides = new List<GameObject>();
    GameObject thisSlide;
    int currentSlide;

    void Start()
    {
        NextSlide();
    }

    /// <summary>
    /// A step past the end goes to 0 and one below 0 goes to the last slide, e.g. +1 from the third
    /// of three slides shows the first; Start passes 0 to show the first slide.
    /// </summary>
    public void NextSlide(int next = 0){
        currentSlide += next;
        if(currentSlide >= slides.Count){
            currentSlide = 0;
        }
        else if(currentSlide < 0){
            currentSlide = slides.Count-1;
        }

        if(thisSlide != null){
            thisSlide.SetActive(false);
        }
        thisSlide = slides[currentSlide];
        thisSlide.SetActive(true);
    }

    public void LeftArrow(){
        AudioManager.Instance.PlaySound("click", null, 0f, -1, 1f, 0.75f);
        NextSlide(-1);
    }

    public void RightArrow(){
        AudioManager.Instance.PlaySound("click", null, 0f, -1, 1f, 0.75f);
        NextSlide(1);
    }

    public void Menu(){
        AudioManager.Instance.PlaySound("click", null, 0f, -1, 1f, 0.75f);
        SceneManager.LoadScene("Title");
    }
}
