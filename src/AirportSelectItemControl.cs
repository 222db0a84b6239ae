using UnityEngine;
using UnityEngine.UI;

public class AirportSelectItemControl : MonoBehaviour
{
    /// <summary>
    /// The callback receives the row's list position, not the airport index.
    /// </summary>
    public delegate void ClickFunction(int ItemIndex);
    ClickFunction clickFunction;
    // index нужен, что бы в дальнейшем считать какой элемент выбран пользователем 
    int itemIndex;

    // Задаем картинку, текст и функцию обратного вызова для каждого экземпляра модели класса
    public void ItemSet(int lineIndex, string imageName, string itemText, bool isSelected, bool isLocked, ClickFunction clFunction)
    {
        // Expects child objects named "Image", "Text", "Selected" and "Locked" on the prefab.
        transform.Find("Image").GetComponent<Image>().sprite = ResourceData.SpriteLoad("Airports/Images/" + imageName);
        transform.Find("Text").GetComponent<Text>().text = itemText;
        transform.Find("Selected").gameObject.SetActive(isSelected);
        transform.Find("Locked").gameObject.SetActive(isLocked);
        itemIndex = lineIndex;
        clickFunction = clFunction;
    }

    // Задаем статус отметок для экземпляра модели класса
    public void ItemSet(bool isSelected, bool isLocked)
    {
        transform.Find("Selected").gameObject.SetActive(isSelected);
        transform.Find("Locked").gameObject.SetActive(isLocked);
    }

    // Задаем статус отметок для экземпляра модели класса
    public void ItemSet(bool isSelected)
    {
        transform.Find("Selected").gameObject.SetActive(isSelected);
    }

    // Функция обратного вызова
    public void ItemClick()
    {
        //если назначена функция обратного вызова
        if (clickFunction != null)
        {
            //вызываем эту функцию и передаем ей itemIndex
            clickFunction(itemIndex);
        }
    }
}
