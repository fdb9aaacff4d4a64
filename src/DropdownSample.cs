using UnityEngine;
using TMPro;


/// <summary>
/// Example implementation of dropdown menu items.
/// </summary>
public class DropdownSample : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder;
    [SerializeField] private TMP_Dropdown dropdownWithPlaceholder;


    /// <summary>
    /// Method executed when Display button was clicked.
    /// </summary>
    public void OnButtonClick()
    {
        // Only the placeholder dropdown is checked, since it reports -1 until an item is picked.
        text.text = dropdownWithPlaceholder.value > -1 ? "Selected values:\n" + dropdownWithoutPlaceholder.value + " - " + dropdownWithPlaceholder.value : "Error: Please make a selection";
    }
}
