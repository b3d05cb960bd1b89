/*
 * Handles menu buttons: two swap an image between the click and default colors, one loads the Game
 * scene and one quits the application.
 */
using PELRAVAN;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UiLoading : MonoBehaviour
{
   [SerializeField] private Color colorClick;
   [SerializeField] private Color colorDefault;
   public void ChangeColor(Image img)
   {
      img.color = colorClick;
   }

   public void ResetColor(Image img)
   {
      img.color = colorDefault;
   }
   
   public void Onclick_StartGame()
   {
      SceneManager.LoadScene("Game");
   }

   public void OnClick_Quit()
   {
      Application.Quit();
   }

}
