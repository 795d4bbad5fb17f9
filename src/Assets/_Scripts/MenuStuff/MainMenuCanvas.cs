/*
 * Main menu that collects an address and port from two input fields and starts Netcode as host or
 * client over UNetTransport. Field listeners keep the ip and port strings current, and Awake seeds
 * them from the fields' initial text so the buttons work without any edits. When any Player or
 * SimplePlayer spawns, the menu's parent object is destroyed, and OnDestroy removes those
 * handlers.
 */
using Unity.Netcode;
using Unity.Netcode.Transports.UNET;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MainMenuCanvas : MonoBehaviour
{
    [SerializeField] TMP_InputField IPfield;
    [SerializeField] TMP_InputField portField;
    [SerializeField] Button connectButton;
    [SerializeField] Button hostButton;
    [SerializeField] Button quitButton;
    string ip;
    string port;
    UNetTransport transport;


    private void Awake()
    {
        IPfield.onValueChanged.AddListener(ChangeIP);
        portField.onValueChanged.AddListener(ChangePort);

        connectButton.onClick.AddListener(Connect);
        hostButton.onClick.AddListener(Host);
        quitButton.onClick.AddListener(Quit);

        ChangeIP(IPfield.text);
        ChangePort(portField.text);

        // Frees and shows the cursor so the menu buttons can be clicked.
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        Player.PlayerSpawned += Spawned;
        SimplePlayer.PlayerSpawned += SimpleSpawned;
    }

    private void OnDestroy()
    {
        Player.PlayerSpawned -= Spawned;
        SimplePlayer.PlayerSpawned -= SimpleSpawned;
    }

    private void SimpleSpawned(SimplePlayer player)                        // At spawn
    {
        Destroy(transform.parent.gameObject);
    }

    private void Spawned(Player player)                        // At spawn
    {
        Destroy(transform.parent.gameObject);
    }

    void Host()
    {
        NetworkManager m = NetworkManager.Singleton;
        if (!transport)
        {
            transport = m.GetComponent<UNetTransport>();
        }
        transport.ConnectAddress = ip;
        // int.Parse throws a FormatException if the port field holds no whole number, and the host
        // then does not start.
        transport.ServerListenPort = int.Parse(port);
        if (m.IsClient)
        {
            m.Shutdown();
        }
        m.StartHost();
    }

    void Connect()
    {
        NetworkManager m = NetworkManager.Singleton;
        if (!transport)
        {
            transport = m.GetComponent<UNetTransport>();
        }
        transport.ConnectAddress = ip;
        transport.ConnectPort = int.Parse(port);

        // The button stays disabled afterwards, because this class never re-enables it.
        connectButton.interactable = false;
        m.StartClient();
    }

    void ChangeIP(string ip)
    {
        this.ip = ip.ToLower();
    }

    void ChangePort(string port)
    {
        this.port = port;
    }

    void Quit()
    {
        Application.Quit();
    }
}
