/*
 * Holds the parts of one bundle row, which BundleDlg fills and shows or hides per reward type; the
 * class has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class bundledlg_item : MonoBehaviour
{
    public Image image;
    public RawImage rawimage;
    public Text name;
    public GameObject price;
    public Text textPrice;
    public GameObject IconPrice;
    public GameObject imgHardPrice;
    public GameObject imgSoftPrice;
    public GameObject strikePrice;
}
