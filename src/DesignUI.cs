/*
 * Shows one design texture as a sprite fitted inside its parent grid cell. A button click passes
 * the same texture to the controller's SetLogo, so SetDesign must run before any click.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class DesignUI : MonoBehaviour
{
    public Image DesignImage;
    public Button DesignBtn;

    private YouZingUIController _youzingController;

    private Texture2D _texture;
    
    void Start()
    {
        DesignBtn.onClick.AddListener(DesignOnClick);
    }

    public void SetDesign(Texture2D texture, YouZingUIController youzingController)
    {
        _youzingController = youzingController;

        _texture = texture;
        
        DesignImage.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));

        DesignImage.GetComponent<RectTransform>().sizeDelta = GetSpriteScale(texture.width, texture.height);
    }

    public void DesignOnClick()
    {
        _youzingController.SetLogo(_texture);
    }

    /// <summary>
    /// Keeps the image's aspect ratio inside the cell. If the cell is relatively wider, the image
    /// fills the cell height; otherwise it fills the width. For example, a 100x50 cell and a
    /// 200x200 image give 50x50.
    /// </summary>
    private Vector2 GetSpriteScale(int width, int height)
    {
        var cellWidth = transform.parent.GetComponent<GridLayoutGroup>().cellSize.x;
        var cellHeight = transform.parent.GetComponent<GridLayoutGroup>().cellSize.y;
        
        if (cellWidth/cellHeight >= ((float)width / height))
        {
            return new Vector2(cellHeight * width / height, cellHeight);
        }

        return new Vector2(cellWidth, cellWidth * height / width);
    }
}
