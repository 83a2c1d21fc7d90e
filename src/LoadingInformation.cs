/*
 * Inspector-serialized group of three loading GameObjects with title and tip labels.
 */
using UnityEngine;
using TMPro;

[System.Serializable]
public class LoadingInformation
{
    public GameObject loadKo_;
    public GameObject loadEn_;
    public GameObject loadChi_;
    public TextMeshProUGUI title_;
    public TextMeshProUGUI tip_;
}
