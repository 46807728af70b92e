/*
 * Disposes one or more objects so that a failing Dispose call never escapes to the caller; any
 * exception is logged through LogUtil instead.
 */
using System;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using Zenvivan.Common.Util;
using System.ServiceProcess;
using System.Security.Permissions;
using System.Runtime.Serialization.Formatters.Binary;

namespace TALRORO.Common.Util
{
	public class DisposeUtil
	{
/// <summary>
/// Disposes an object and suppresses exceptions, error is logged
/// </summary>
/// <param name="obj"></param>
public static void DisposeObject(IDisposable obj)
{
	if(obj != null)
	{
		try
		{
			obj.Dispose();
			obj = null;
		}
		catch(Exception ex)
		{
			LogUtil.LogError(ex);
		}
	}

}

public static void DisposeObjects(params IDisposable[] objs)
{
	// A failure on one object is logged inside DisposeObject, so the loop still reaches the
	// remaining objects; null entries are skipped.
	foreach(IDisposable obj in objs)
		DisposeObject(obj);
}
	}
}
