/*
 * Shared enums and delegate types for the communication layer: link states, protocol codes,
 * connection kinds, device types, exception kinds and modem settings. CLocalNetwork reports its
 * links through CommunicationCurrentState and ExceptionType values, and its Connect, Disconnect
 * and SendData methods fit OpenCloseDelegate and SendDataDelegate.
 */
using System;

namespace SoltaBex
{
	/// <summary>
	/// Unspecified is the starting state of every port slot in CLocalNetwork.
	/// </summary>
	public enum CommunicationCurrentState : byte
	{
		Unspecified = 0,
		Connecting = 1,
		Connected = 2,
		Disconnecting = 3,
		Disconnected = 4,
		Timeout = 5,
		Failed = 6,
		Dialing = 7
	}

	public enum CommunicationProtocol : byte
	{
		CustomizedLAP_D = 0,
		TransparentTypeA = 1,
		TransparentTypeB = 2,
		TransparentTypeC = 3,
		TransparentTypeD = 4,
		// The device server reports the devices it reaches over TCP with the protocol value 0.
		TCP = CustomizedLAP_D
	}

	/// <summary>
	/// Each member other than None is a distinct bit value.
	/// </summary>
	public enum ConnectionType : byte
	{
		None = 0,
		LAN = 1,
		COM = 2,
		MODEM = 4,
		LPT = 8,
		USB = 16,
		LINK = 32
	}

	public enum DeviceType : ushort
	{
		Unspecified = 0,
		CalviTroDevices_PxSeries = 1,
		InOutControl = 100,
		Jeton = 200,
		Parking = 300,
		DisplayBoard1to3Color = 400,
		FullColorDisplayBoard = 500,
		ExchangeRateDisplayBoard = 600,
		QueueSystem = 700,
		ElectronicPurse = 800,
		FuelAndGasoline = 900,
		Tiara = 1000,
		VirtualDevice = 2000,
		// Device types of the data center's credit tables and camera captures.
		OUTPUT_PRINTER = 110,
		MAIN_GATE_SYSTEM = 120,
		OUTPUT_PRINTER_WITH_COUNTER = 130,
		OUTPUT_PRINTER_WITH_ELECTRONIC_PURSE_OPTION = 140,
		DEVICETYPE_TIMEREXTENDERV1 = 1100,
		DEVICETYPE_TIMEREXTENDERV2 = 1200
	}

	public enum ExceptionType : byte
	{
		None = 0,
		StartingConnectThreadFailed = 1,
		StartingDisconnectThreadFailed = 2,
		StartingSendThreadFailed = 3,
		SerialPortDataReceivedFailed = 4
	}

	public enum ModemDialMode : byte
	{
		Tone = 84,
		Pulse = 80
	}

	public enum ModemVolume : byte
	{
		Off = 48,
		Low = 49,
		Medium = 50,
		High = 51
	}

	public delegate void DataReceivedEventDelegate (CSendReceivedData cReceivedDataObject);
	/// <summary>
	/// Fits CLocalNetwork.Connect and Disconnect; SendDataDelegate below fits
	/// CLocalNetwork.SendData.
	/// </summary>
	public delegate void OpenCloseDelegate (UInt16 usPortNumber, String sIP, Boolean bConnectAsClient);
	public delegate void SendDataDelegate (UInt16 usPortNumber, String sIP, Byte [] byData);
}
