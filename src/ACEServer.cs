/*
 * Singleton component that keeps an inspector-edited list of server entries and a selected index,
 * and exposes the selected entry and its URL. URL is empty when m_Disabled is set or the list is
 * empty.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ACEServer : ACEMonoSingleton<ACEServer>
{
	[SerializeField]
	private bool                     m_Disabled;

	[HideInInspector, SerializeField]
	private int                      m_SelectedServer;
	[HideInInspector, SerializeField]
	private List<ServerInfo>         m_Servers = new List<ServerInfo>();

	//-Access-----------------------------------------------------------------------------------

	public string       URL         { get { return !m_Disabled && Info != null ? Info.URL : string.Empty;  } }
	public ServerInfo   Info        { get {
		if (m_Servers.Count == 0)
			return null;

		// An out-of-range stored index is reset to 0 and written back, so the first server becomes
		// the selection.
		if (m_SelectedServer < 0 || m_SelectedServer >= m_Servers.Count)
			m_SelectedServer = 0;

		return m_Servers[m_SelectedServer]; 
	} }

	public ServerInfo[] Servers     { get { return m_Servers.ToArray();     } }

	[Serializable]
	public class ServerInfo
	{
		public string Name = "Local";
		public string IP   = "192.168.0.1";
		public string Port = string.Empty;
		public bool DebugOnly = true;

		public string URL
		{
			get
			{
				// The port is appended after a colon only when it is non-empty; for example, IP
				// host with Port 8080 gives host:8080.
				if (!string.IsNullOrEmpty(Port))
					return string.Format("{0}:{1}", IP, Port);

				return IP;
			}
		}
	}
}
