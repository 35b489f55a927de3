/*
 * Runs the lobby with Unity's Network and MasterServer API. A server instance registers itself
 * under typeName and gameName, while a client lists the registered hosts and connects to one. Each
 * side spawns its own player object over the network once hosting starts or the connection
 * succeeds.
 */
using UnityEngine;

public class NetworkManager : MonoBehaviour 
{
	private const string typeName = "UniqueGameName";
	private const string gameName = "GGJ";
	
	private bool isRefreshingHostList = false;
	private HostData[] hostList;
	
	public GameObject playerPrefab;

	public bool isServer;
	
	
	private void OnGUI()
	{
		// The buttons show only until this peer is hosting or connected.
		if (!Network.isClient && !Network.isServer)
		{
			if(isServer){
				if (GUI.Button(new Rect(0, 0, 100, 100), "Start Server"))
				{
					StartServer();
				}
			}
			else
			{
				if (GUI.Button(new Rect(0, 0, 100, 100), "Refresh Hosts"))
				{
					RefreshHostList();
				}
				
				if (hostList != null)
				{
					for (int i = 0; i < hostList.Length; i++)
					{
						// Host buttons stack 50 pixels apart beside the refresh button; the third
						// (i = 2) sits at y = 100.
						if (GUI.Button(new Rect(100, 0 + 50 * i, 100, 50), hostList[i].gameName))
						{
							JoinServer(hostList[i]);
						}
					}
				}
			}
		}
	}
	
	private void StartServer()
	{
		// Allows 8 connections on port 25000 and uses NAT punchthrough when the machine has no
		// public address.
		Network.InitializeServer(8, 25000, !Network.HavePublicAddress());
		MasterServer.RegisterHost(typeName, gameName);
	}
	
	private void OnServerInitialized()
	{
		SpawnPlayer();
	}

	void Update()
	{
		// Both this polling and the HostListReceived event fill hostList and clear the refresh
		// flag.
		if (isRefreshingHostList && MasterServer.PollHostList().Length > 0)
		{
			isRefreshingHostList = false;
			hostList = MasterServer.PollHostList();
		}
	}
	
	void OnMasterServerEvent(MasterServerEvent msEvent)
	{
		if (msEvent == MasterServerEvent.HostListReceived)
		{
			isRefreshingHostList = false;
			hostList = MasterServer.PollHostList();
		}
	}
	
	private void RefreshHostList()
	{
		if (!isRefreshingHostList)
		{
			isRefreshingHostList = true;
			MasterServer.RequestHostList(typeName);
		}
	}


	void OnPlayerConnected(NetworkPlayer player){
		Debug.Log(player.ipAddress);
	}
	
	private void JoinServer(HostData hostData)
	{
		Network.Connect(hostData);
	}
	
	void OnConnectedToServer()
	{
		SpawnPlayer();
	}

	
	
	private void SpawnPlayer()
	{
		Network.Instantiate(playerPrefab, transform.position, Quaternion.identity, 0);
	}
	
}
