/*
 * Network gate for other panels. CheckNetwork returns false and shows the error panel when the
 * develop setting forces an error or the device reports no reachability. Open and Close forward to
 * MyPanel.
 */
using UnityEngine;

public class PanelNetworkError : MonoBehaviour {
  public DevelopSetting developSetting;

  public MyPanel panel;

  private void Awake() {
  }

  public bool CheckNetwork() {
    if (developSetting.forceNetworkError || !IsNetworkAvairable()) {
      Open();
      return false;
    }
    return true;
  }

  private bool IsNetworkAvairable() {
    // Only NotReachable counts as offline; every other value falls through to true.
    switch (Application.internetReachability) {
    case NetworkReachability.ReachableViaLocalAreaNetwork:
    case NetworkReachability.ReachableViaCarrierDataNetwork:
      break;
    case NetworkReachability.NotReachable:
      return false;
    }
    return true;
  }

  public void Open()
  {
    panel.Open();
  }

  public void Close()
  {
    panel.Close();
  }
}
