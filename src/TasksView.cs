using UnityEngine;
using UnityEngine.UI;

public class TasksView : MonoBehaviour
{
    public Text DescriptionText;
    public Image CompleteImage;//If it is ended, turns on.
    public Image TaskIcon;
    RectTransform rect;

    public TasksModel model;//Model

    public void Awake()
    {
        rect = GetComponent<RectTransform>();//Keeps a reference to the transform.
    }

    public void SetModel(TasksModel newModel)//Receives the model
    {
        model = newModel;
        // Completed tasks show the check image and gray text; open ones get black text.
        CompleteImage.gameObject.SetActive(model.isComplete);
        DescriptionText.text = model.Description;
        DescriptionText.color = model.isComplete ? Color.gray : Color.black;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    /// <summary>
    /// The rect is fetched again if Awake has not run yet, since the object may start inactive.
    /// </summary>
    public void SetPosition(Vector2 pos)
    {
        if (rect == null)//In case it lost its reference
            rect = GetComponent<RectTransform>();
        rect.anchoredPosition = pos;
    }

    /// <summary>
    /// Moves only horizontally; the current y of the anchored position is kept.
    /// </summary>
    public void SetPosition(float pos)
    {
        if (rect == null)//In case it lost its reference
            rect = GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(pos, rect.anchoredPosition.y);
    }
}
