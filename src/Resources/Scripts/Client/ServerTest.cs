/*
 * A UDP test client panel. Editing the address and port fields updates IP and PORT. Connect binds
 * a UdpClient and points it at the server. Send transmits the input field as ASCII. Update polls
 * every frame and reads a datagram only when bytes are waiting, so the main thread doesn't block,
 * then shows the message. OnDestroy disconnects.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ServerTest : MonoBehaviour
{

    [SerializeField]
    private int PORT = 727;
    [SerializeField]
    private string IP = "127.0.0.1";

    [SerializeField]
    private TextMeshProUGUI debugText;
    [SerializeField]
    private TextMeshProUGUI statusText;
    [SerializeField]
    private TMP_InputField inputField;
    [SerializeField]
    private TMP_InputField addressField;
    [SerializeField]
    private TMP_InputField portField;
    [SerializeField]
    private Button sendButton;
    [SerializeField]
    private Button connectButton;
    [SerializeField]
    private Button disconnectButton;

    private Thread networkThread;
    private UdpClient client;
    private IPEndPoint receiver;

    private IPEndPoint server;
    private void Awake()
    {
        sendButton.onClick.AddListener(Send);
        connectButton.onClick.AddListener(Connect);
        disconnectButton.onClick.AddListener(Disconnect);
    }

    private void Start()
    {
        addressField.text = IP;
        portField.text = PORT.ToString();
        addressField.onValueChanged.AddListener(ChangeIP);
        portField.onValueChanged.AddListener(ChangePort);
    }

    private void ChangePort(string text)
    {
        // Runs on every edit; the text must parse as an integer, since int.Parse throws otherwise.
        PORT = int.Parse(text);
    }

    private void ChangeIP(string text)
    {
        IP = text;
    }

    private void Connect()
    {
        // The local socket listens on every interface, on the same port number as the server.
        receiver = new IPEndPoint(IPAddress.Any, PORT);
        server = new IPEndPoint(IPAddress.Parse(IP), PORT);
        client = new UdpClient(receiver);

        // Connecting a UDP socket sets the default destination for SendAsync and limits received
        // datagrams to that peer.
        client.Connect(server);
    }

    private void Send()
    {
        if (!IsConnected())
        {
            Debug.Log("Client is not connected!");
            return;
        }

        string message = inputField.text;

        var data = Encoding.ASCII.GetBytes(message);
        // Fire-and-forget: the returned task is not awaited or checked.
        client.SendAsync(data, data.Length);
    }

    private void Update()
    {
        ReceiveData();
    }

    private void ReceiveData()
    {
        statusText.text = "Connected: " + IsConnected();

        // Client was not initialized.
        if (client == null) return;

        // No underlying socket.
        if (client.Client == null || client.Available <= 0) return;

        Debug.Log(string.Format("Received {0} bytes to read!", client.Available));

        // Receive overwrites receiver with the sender's endpoint.
        byte[] data = client.Receive(ref receiver);
        string message = Encoding.ASCII.GetString(data);

        if (!string.IsNullOrEmpty(message))
        {
            debugText.text = message;
        }
    }

    private bool IsConnected()
    {
        // For UDP, Connected only shows that Connect succeeded, not that a server answers.
        return client != null && client.Client != null && client.Client.Connected;
    }

    private void OnDestroy()
    {
        Disconnect();
    }

    private void Disconnect()
    {
        if (networkThread != null && networkThread.IsAlive)
            networkThread.Abort();

        // Not initialized.
        if (client == null) return;

        // Shuts down both directions when a socket exists, then releases the client.
        client.Client?.Shutdown(SocketShutdown.Both);
        client.Dispose();
        client.Close();
    }
}
