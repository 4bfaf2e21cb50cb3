/*
 * Static helpers for runtime checks: ReportOnce logs an InvalidOperationException only the first
 * time each ID is seen, while FailIf and FailIfNull throw one when their condition holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BugFix
	{
		private static List<string> m_ReportedIDs = new List<string>(); 

		public static void ReportOnce(string _ReportedID, string _message)
		{
			if(m_ReportedIDs.Contains(_ReportedID))
				return;

			Debug.LogException(new InvalidOperationException( _ReportedID + " : " + _message ));
			m_ReportedIDs.Add(_ReportedID);
		}
		
		public static void FailIf (bool _condition, string _message)
		{
			if(_condition)
				throw new InvalidOperationException(_message);
		}

		public static void FailIfNull (System.Object _obj, string _message)
		{
			FailIf( _obj == null, _message );
		}
	}
