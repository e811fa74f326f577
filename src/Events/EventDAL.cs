/*
 * Wraps a set of calendar, event and category stored procedures behind boolean or collection
 * results. Each public method builds its own SqlParameter array and creates a connection from the
 * SqlConString app setting. It runs one stored procedure through SqlHelper and maps result columns
 * by position into EventData or CategoryData objects. No state is kept between calls, so methods
 * can be called in any order. Exceptions raised inside each try are swallowed and turned into
 * false, or null for GetEventsForPeriod. Exceptions raised before a try, such as date parsing in
 * the export, reach the caller. Read methods either fill the ref object in place or append to the
 * ref collection the caller supplies.
 */
using System;
using System.Data.Sql;
using System.Data;
using System.Data.SqlClient ;
using System.Transactions;
using Microsoft.ApplicationBlocks.Data;
using BusinessObjects.Event  ;

namespace DataAccess.Events
{
	/// <summary>
	/// Holds no fields, so one instance can serve any number of calls; every method opens and
	/// closes its own connection rather than sharing one.
	/// </summary>
	public class EventDAL
	{
		public EventDAL()
		{
		}

		#region <Methods>
	
		#region <GetEventsForPeriod>
		/// <summary>
		/// Returns the user's events in one calendar between two dates from "spCalendarViews;3". On
		/// any exception it returns null, so callers can tell a failure from an empty period.
		/// </summary>
		public EventDataCollection GetEventsForPeriod(string userId, string calenderId,DateTime firstDate,DateTime lastDate)
		{
			
			// Create collection objects
			EventDataCollection objEvtDataColl=new EventDataCollection();
			// Create idataparameter instance
			SqlParameter[] arParms=new SqlParameter[4];
			
			// The id arrives as a string while the parameter is BigInt; the conversion happens
			// when the command runs inside the try, so a non-numeric id ends in the null return
			// instead of an exception.
			arParms[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
			arParms[0].Value=userId;
						
			arParms[1] = new SqlParameter("@CalendarId", SqlDbType.BigInt);
			arParms[1].Value = calenderId;
			
			arParms[2] = new SqlParameter("@FirstDate", SqlDbType.DateTime);
			// ToShortDateString drops the time of day, so a firstDate carrying an afternoon time
			// is sent as midnight of that day.
			arParms[2].Value = firstDate.ToShortDateString() ;
			
			arParms[3] = new SqlParameter("@LastDate", SqlDbType.DateTime);
			// lastDate is likewise cut to midnight of its own day before it is sent.
			arParms[3].Value = lastDate.ToShortDateString() ;
			//Create connection object
			SqlConnection conn=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);			
		    try
			{
				conn.Open();
				// The ";3" suffix selects number 3 of the numbered procedures grouped under
				// spCalendarViews.
				SqlDataReader dr = SqlHelper.ExecuteReader(conn,CommandType.StoredProcedure , "spCalendarViews;3",arParms);
				EventData objEvt;
				while(dr.Read())
				{		
					objEvt=new EventData();
					// Column positions must follow the procedure's result order: id, title, type,
					// start, end, recurring mode. A NULL in any column makes the Get call throw,
					// which ends the read as a failure.
					objEvt.EventId=dr.GetInt64(0).ToString() ;
					objEvt.EventTitle =dr.GetString (1);
					objEvt.EventType=dr.GetString(2) ;
					objEvt.StartDate = dr.GetDateTime (3);
					objEvt.EndDate = dr.GetDateTime (4);
					objEvt.RecurringMode=dr.GetString (5) ;
					objEvtDataColl.Add(objEvt);			
				}
				dr.Close();
				dr=null;
			}
			catch(Exception)
			{
				// Rows already read before the failure are thrown away with the partly filled
				// collection, so a caller never sees half a period.
				return null;
			}
			finally
			{
				conn.Close();
				conn=null;
			}

			// A period with no events gives an empty, non-null collection, which is how success
			// without rows differs from the null failure result.
			return objEvtDataColl;
		}
		#endregion <GetEventsForPeriod>

		#region<InsertNewEvent>
		/// <summary>
		/// Adds one event through spEventManagement;1 and reports only success or failure; no new
		/// id is read back, so ObjEvtData.EventId is left as it was.
		/// </summary>
		public bool InsertEvent(EventData ObjEvtData)
		{
			//Create idataparameter instance
			SqlParameter[] arParms=new SqlParameter[13]; 
			
			
			arParms[0] = new SqlParameter("@UserId",SqlDbType.BigInt);
			arParms[0].Value = ObjEvtData.UserId ;

			arParms[1] = new SqlParameter("@CalendarId",SqlDbType.BigInt);
			arParms[1].Value = ObjEvtData.CalendarId;

			arParms[2] = new SqlParameter("@StartDate",SqlDbType.DateTime);
			// ToString keeps the time of day, unlike the short date strings used for reading
			// periods, so the event's clock time reaches the procedure.
			arParms[2].Value = ObjEvtData.StartDate.ToString() ;

			arParms[3] = new SqlParameter("@EndDate",SqlDbType.DateTime);
			arParms[3].Value = ObjEvtData.EndDate.ToString() ;

			// The size limits the data sent for variable-length text, so a title longer than 100
			// characters is not sent in full.
			arParms[4] = new SqlParameter("@EventTitle",SqlDbType.NVarChar,100);
			arParms[4].Value = ObjEvtData.EventTitle;

			arParms[5] = new SqlParameter("@EventType",SqlDbType.NVarChar,2);
			arParms[5].Value = ObjEvtData.EventType ;
			
			arParms[6] = new SqlParameter("@EventDescription",SqlDbType.NVarChar ,200);
			arParms[6].Value = ObjEvtData.Description;

			arParms[7] = new SqlParameter("@EventStatus",SqlDbType.NVarChar,2);
			arParms[7].Value = ObjEvtData.EventStatus ;

			arParms[8] = new SqlParameter("@ShareStatus",SqlDbType.NVarChar ,2);
			arParms[8].Value = ObjEvtData.ShareStatus;

			arParms[9] = new SqlParameter("@Location",SqlDbType.NVarChar ,50);
			arParms[9].Value = ObjEvtData.Location ; 

			arParms[10] = new SqlParameter("@ReminderMode",SqlDbType.NVarChar,2);
			arParms[10].Value = ObjEvtData.ReminderMode ;

			arParms[11] = new SqlParameter("@RecurringMode",SqlDbType.NVarChar,3);
			arParms[11].Value = ObjEvtData.RecurringMode ;

			// CategoryId is taken from the object here, whereas InsertImportedEvent always sends
			// 0.
			arParms[12] = new SqlParameter("@CategoryId",SqlDbType.BigInt );
			arParms[12].Value = ObjEvtData.CategoryId ;
			


			//Create connection object
			SqlConnection conn=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);			
			try
			{
				conn.Open();
				// Any exception, whether from opening the connection or from the procedure,
				// becomes a false return with its details discarded.
				SqlHelper.ExecuteNonQuery(conn,CommandType.StoredProcedure , "spEventManagement;1",arParms); 
					// New event inserted
					
			}
			catch(Exception)
			{
				return false;
			}
			finally
			{
				conn.Close();
				conn=null;
			}

			return true ;
		}
		#endregion<InsertNewEvent>

		#region <InsertImportedEvent>
				
		/// <summary>
		/// Inserts each event of the collection under the given user and calendar with its own
		/// connection, all in one transaction, so a failure on the Nth event returns false and
		/// events 0..N-1 are rolled back. An empty collection opens no connection and returns true.
		/// </summary>
		public bool InsertImportedEvent(string userId , string calendarId,EventDataCollection ObjEvtColl)
		{
			//Create idataparameter instance
			SqlParameter[] arParms=new SqlParameter[13]; 
			
			// The SqlParameter objects are rebuilt on every pass because a parameter added to one
			// command's collection cannot be added to the next command's collection. Reusing the
			// old instances would fail on the second event.
			// Each pass's connection enlists in this scope; leaving it without Complete rolls back.
			using TransactionScope scope = new TransactionScope();
			// A null collection throws on Count here, outside any try, so that exception reaches
			// the caller instead of a false return.
			for(int index=0 ; index < ObjEvtColl.Count;index++)
			{
				//Create connection object
				SqlConnection conn=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);			
		
				arParms[0] = new SqlParameter("@UserId",SqlDbType.BigInt);
				// userId and calendarId come from the arguments, not from each event, so every
				// imported event lands under the same user and calendar whatever its own UserId
				// and CalendarId hold.
				arParms[0].Value = userId ;

				arParms[1] = new SqlParameter("@CalendarId",SqlDbType.BigInt);
				arParms[1].Value = calendarId ;

				arParms[2] = new SqlParameter("@StartDate",SqlDbType.DateTime);
				arParms[2].Value = ObjEvtColl[index].StartDate.ToString() ;

				arParms[3] = new SqlParameter("@EndDate",SqlDbType.DateTime);
				arParms[3].Value = ObjEvtColl[index].EndDate.ToString() ;

				arParms[4] = new SqlParameter("@EventTitle",SqlDbType.NVarChar,100);
				arParms[4].Value = ObjEvtColl[index].EventTitle;

				arParms[5] = new SqlParameter("@EventType",SqlDbType.NVarChar,2);
				arParms[5].Value = ObjEvtColl[index].EventType ;
			
				arParms[6] = new SqlParameter("@EventDescription",SqlDbType.NVarChar ,200);
				arParms[6].Value = ObjEvtColl[index].Description ;

				arParms[7] = new SqlParameter("@EventStatus",SqlDbType.NVarChar,2);
				arParms[7].Value = ObjEvtColl[index].EventStatus ;

				arParms[8] = new SqlParameter("@ShareStatus",SqlDbType.NVarChar ,2);
				arParms[8].Value = ObjEvtColl[index].ShareStatus ;

				arParms[9] = new SqlParameter("@Location",SqlDbType.NVarChar ,50);
				arParms[9].Value = ObjEvtColl[index].Location ; 

				arParms[10] = new SqlParameter("@ReminderMode",SqlDbType.NVarChar,2);
				arParms[10].Value = ObjEvtColl[index].ReminderMode ;

				arParms[11] = new SqlParameter("@RecurringMode",SqlDbType.NVarChar,3);
				arParms[11].Value = ObjEvtColl[index].RecurringMode ;

				arParms[12] = new SqlParameter("@CategoryId",SqlDbType.BigInt );
				// Imported events always get category 0, whatever CategoryId each event carries.
				arParms[12].Value = 0;
			
				try
				{
					conn.Open();
					SqlHelper.ExecuteNonQuery(conn,CommandType.StoredProcedure , "spEventManagement;1",arParms); 
						// New event inserted
					
				}
				catch(Exception)
				{
					// The finally closes this pass's connection first; then the method exits
					// without Complete, so disposing the scope rolls back the earlier inserts.
					return false;
				}
				finally
				{
					conn.Close();
					conn=null;
				}
			}

			// Complete only marks the work as ready to commit; the commit itself happens when the
			// using declaration disposes the scope at method exit.
			scope.Complete();
			return true ;
		}
		#endregion <EndInsertImportedEvent>	

		#region <UpdateEvent>
		/// <summary>
		/// The ref keyword is not needed for the object's fields to be visible to the caller.
		/// Nothing in this method reassigns ObjEvtData or changes its fields.
		/// </summary>
		public bool UpdateEvent(ref EventData ObjEvtData)
		{
			//Create idataparameter instance
			SqlParameter[] arParms=new SqlParameter[14]; 
			
			
			arParms[0] = new SqlParameter("@UserId",SqlDbType.BigInt);
			arParms[0].Value = ObjEvtData.UserId ;

			arParms[1] = new SqlParameter("@CalendarId",SqlDbType.BigInt);
			arParms[1].Value = ObjEvtData.CalendarId;

			arParms[2] = new SqlParameter("@EventId",SqlDbType.BigInt);
			// EventId picks the row to change, and UserId and CalendarId travel with it, so the
			// procedure receives all three keys together.
			arParms[2].Value = ObjEvtData.EventId;

			arParms[3] = new SqlParameter("@StartDate",SqlDbType.DateTime);
			arParms[3].Value = ObjEvtData.StartDate.ToString() ;

			arParms[4] = new SqlParameter("@EndDate",SqlDbType.DateTime);
			arParms[4].Value = ObjEvtData.EndDate.ToString() ;

			arParms[5] = new SqlParameter("@EventTitle",SqlDbType.NVarChar,100);
			arParms[5].Value = ObjEvtData.EventTitle;

			arParms[6] = new SqlParameter("@EventType",SqlDbType.NVarChar,2);
			arParms[6].Value = ObjEvtData.EventType ;
			
			arParms[7] = new SqlParameter("@EventDescription",SqlDbType.NVarChar ,200);
			arParms[7].Value = ObjEvtData.Description;

			arParms[8] = new SqlParameter("@EventStatus",SqlDbType.NVarChar,2);
			arParms[8].Value = ObjEvtData.EventStatus ;

			arParms[9] = new SqlParameter("@ShareStatus",SqlDbType.NVarChar ,2);
			arParms[9].Value = ObjEvtData.ShareStatus;

			arParms[10] = new SqlParameter("@Location",SqlDbType.NVarChar ,50);
			arParms[10].Value = ObjEvtData.Location ; 

			arParms[11] = new SqlParameter("@ReminderMode",SqlDbType.NVarChar,2);
			arParms[11].Value = ObjEvtData.ReminderMode ;

			arParms[12] = new SqlParameter("@RecurringMode",SqlDbType.NVarChar,3);
			arParms[12].Value = ObjEvtData.RecurringMode ;

			arParms[13] = new SqlParameter("@CategoryId",SqlDbType.BigInt );
			arParms[13].Value = ObjEvtData.CategoryId ;
			


			//Create connection object
			SqlConnection conn=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);			
			try
			{
				conn.Open();
				// Success only means nothing threw: the affected row count from ExecuteNonQuery is
				// discarded, so an update that matches no row still returns true.
				SqlHelper.ExecuteNonQuery(conn,CommandType.StoredProcedure , "spEventManagement;3",arParms);
			}
			catch(Exception)
			{
				return false;	
			}
			finally
			{
				conn.Close();
				conn=null;
			}

			return true ;
		}
		#endregion<UpdateEvent>

		#region <DaleteEvent>
		/// <summary>
		/// Removes one event through spEventManagement;4 using only its UserId, CalendarId and
		/// EventId; the other fields of ObjEvtData are ignored and nothing is written back to the
		/// object.
		/// </summary>
		public bool DaleteEvent(ref EventData ObjEvtData)
		{
			//Create idataparameter instance
			SqlParameter[] arParms=new SqlParameter[3]; 
			
			
			arParms[0] = new SqlParameter("@UserId",SqlDbType.BigInt);
			arParms[0].Value = ObjEvtData.UserId ;

			arParms[1] = new SqlParameter("@CalendarId",SqlDbType.BigInt);
			arParms[1].Value = ObjEvtData.CalendarId;

			arParms[2] = new SqlParameter("@EventId",SqlDbType.BigInt);
			arParms[2].Value = ObjEvtData.EventId;
						
			//Create connection object
			SqlConnection conn=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);			
			try
			{
				conn.Open();
				// As in UpdateEvent, the row count is discarded, so deleting an event that does
				// not exist still returns true.
				SqlHelper.ExecuteNonQuery(conn,CommandType.StoredProcedure , "spEventManagement;4",arParms);
			}
			catch(Exception)
			{
				return false;	
			}
			finally
			{
				conn.Close();
				conn=null;
			}

			return true ;
		}
		#endregion<DaleteEvent>	

		#region <GetEventDetails>
		/// <summary>
		/// Fills ObjEvtData in place from spEventManagement;2. It returns true only if at least one
		/// row came back; with no row it returns false and the object keeps its old values. With
		/// several rows each one overwrites the last, so the final row wins.
		/// </summary>
		public bool GetEventDetails(ref EventData ObjEvtData)
		{
			bool boolSucess=false;

			SqlParameter[] arParms=new SqlParameter[3];

			//Create connection object
			SqlConnection conn=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);			
			try
			{
				// The parameters are built inside the try here, so a null ObjEvtData fails on its
				// first field access and returns false; in the other methods that failure would
				// reach the caller.
				arParms[0] = new SqlParameter("@UserId",SqlDbType.BigInt);
				arParms[0].Value = ObjEvtData.UserId ;

				arParms[1] = new SqlParameter("@CalendarId",SqlDbType.BigInt);
				arParms[1].Value = ObjEvtData.CalendarId;

				arParms[2] = new SqlParameter("@EventId",SqlDbType.BigInt);
				arParms[2].Value = ObjEvtData.EventId;

				conn.Open();
				SqlDataReader dr = SqlHelper.ExecuteReader(conn,CommandType.StoredProcedure , "spEventManagement;2",arParms);
				
				while(dr.Read())
				{		
					ObjEvtData.StartDate = dr.GetDateTime (0);
					ObjEvtData.EndDate = dr.GetDateTime (1);
					ObjEvtData.EventTitle =dr.GetString(2);
					ObjEvtData.EventType=dr.GetString(3) ;
					ObjEvtData.Description = dr.GetString(4);
					ObjEvtData.EventStatus	=dr.GetString(5) ;
					ObjEvtData.ShareStatus = dr.GetString(6) ;
					ObjEvtData.Location = dr.GetString(7) ;
					ObjEvtData.ReminderMode = dr.GetString(8) ;
					ObjEvtData.RecurringMode = dr.GetString(9);
					// The 64-bit category id is stored as its decimal text, so 42 becomes "42".
					ObjEvtData.CategoryId = dr.GetInt64(10).ToString();

					boolSucess=true;
				}
				dr.Close();
				dr=null;
			}
			catch(Exception)
			{
				return false;	
			}
			finally
			{
				conn.Close();
				conn=null;
			}

			return boolSucess;
		}
		#endregion<GetEventDetails>
	
		#region <GetEventDetailsForView>
		/// <summary>
		/// Works like GetEventDetails but is keyed only by UserId and EventId. It also fills
		/// CommentCount and CalendarId from the result, so the object's CalendarId is replaced with
		/// the value read back.
		/// </summary>
		public bool GetEventDetailsForView(ref EventData ObjEvtData)
		{
			bool boolSucess=false;

			SqlParameter[] arParms=new SqlParameter[2];
			arParms[0] = new SqlParameter("@UserId",SqlDbType.BigInt);
			arParms[0].Value = ObjEvtData.UserId ;

			arParms[1] = new SqlParameter("@EventId",SqlDbType.BigInt);
			arParms[1].Value = ObjEvtData.EventId;

			
			//Create connection object
			SqlConnection conn=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);			
			try
			{
				
				SqlDataReader dr = SqlHelper.ExecuteReader(conn,CommandType.StoredProcedure , "spEventManagement;7",arParms);
				
				while(dr.Read())
				{		
					ObjEvtData.StartDate = dr.GetDateTime (0);
					ObjEvtData.EndDate = dr.GetDateTime (1);
					ObjEvtData.EventTitle =dr.GetString(2);
					ObjEvtData.EventType=dr.GetString(3) ;
					ObjEvtData.Description = dr.GetString(4);
					ObjEvtData.EventStatus	=dr.GetString(5) ;
					ObjEvtData.ShareStatus = dr.GetString(6) ;
					// Column 7 holds the comment count as a 32-bit integer, which moves Location
					// and every later column one position past where GetEventDetails reads them.
					ObjEvtData.CommentCount = dr.GetInt32 (7).ToString ();
					ObjEvtData.Location = dr.GetString(8) ;
					ObjEvtData.ReminderMode = dr.GetString(9) ;
					ObjEvtData.RecurringMode = dr.GetString(10);
					ObjEvtData.CategoryId = dr.GetInt64(11).ToString();
					ObjEvtData.CalendarId = dr.GetInt64(12).ToString();
					boolSucess=true;
				}
				dr.Close();
				dr=null;
			}
			catch(Exception)
			{
				return false;	
			}
			finally
			{
				conn.Close();
				conn=null;
			}

			return boolSucess;
		}
		#endregion<GetEventDetailsForView>

		#region <GetEventDetailsForAdmin>
		/// <summary>
		/// Keyed by EventId alone, with no user or calendar parameter sent. It reads the same
		/// thirteen-column layout as GetEventDetailsForView and has the same true-only-on-a-row
		/// result.
		/// </summary>
		public bool GetEventDetailsForAdmin(ref EventData ObjEvtData)
		{
			bool boolSucess=false;

			SqlParameter[] arParms=new SqlParameter[1];
			arParms[0] = new SqlParameter("@EventId",SqlDbType.BigInt);
			arParms[0].Value = ObjEvtData.EventId;
							
			//Create connection object
			SqlConnection conn=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);			
			try
			{
				SqlDataReader dr = SqlHelper.ExecuteReader(conn,CommandType.StoredProcedure , "spEventManagement;9",arParms);
				
				while(dr.Read())
				{		
					ObjEvtData.StartDate = dr.GetDateTime (0);
					ObjEvtData.EndDate = dr.GetDateTime (1);
					ObjEvtData.EventTitle =dr.GetString(2);
					ObjEvtData.EventType=dr.GetString(3) ;
					ObjEvtData.Description = dr.GetString(4);
					ObjEvtData.EventStatus	=dr.GetString(5) ;
					ObjEvtData.ShareStatus = dr.GetString(6) ;
					ObjEvtData.CommentCount = dr.GetInt32 (7).ToString ();
					ObjEvtData.Location = dr.GetString(8) ;
					ObjEvtData.ReminderMode = dr.GetString(9) ;
					ObjEvtData.RecurringMode = dr.GetString(10);
					ObjEvtData.CategoryId = dr.GetInt64(11).ToString();
					ObjEvtData.CalendarId = dr.GetInt64(12).ToString();
					boolSucess=true;
				}
				dr.Close();
				dr=null;
			}
			catch(Exception)
			{
				return false;	
			}
			finally
			{
				conn.Close();
				conn=null;
			}

			return boolSucess;
		}
		#endregion<GetEventDetailsForAdmin>

		#region <GetAllEventsWithId>
		/// <summary>
		/// Appends to the caller's collection rather than replacing it, so rows added before a
		/// failure stay in it even though false is returned. A null collection fails only when the
		/// first row is added, so an empty result with a null collection still returns true.
		/// </summary>
		public bool GetAllEventsWithId(string userId ,string mode,ref EventDataCollection ObjEvtDataColl)
		{
			
			SqlParameter[] arParms=new SqlParameter[3];
			
			arParms[0] = new SqlParameter("@UserId",SqlDbType.BigInt);
			arParms[0].Value = userId;

			arParms[1] = new SqlParameter("@Mode",SqlDbType.NVarChar,10);
			arParms[1].Value = mode;

			arParms[2] = new SqlParameter("@CurrDate",SqlDbType.DateTime );
			// @CurrDate is the local time of the machine running this code, time of day included,
			// not the database server's clock.
			arParms[2].Value = DateTime.Now ;

			//Create connection object
			SqlConnection conn=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			    try
				{
					conn.Open();
					SqlDataReader dr = SqlHelper.ExecuteReader(conn,CommandType.StoredProcedure , "spEventManagement;5",arParms);
					EventData objEvt;
					while(dr.Read())
					{		
						objEvt=new EventData ();
						objEvt.EventId = dr.GetInt64 (0).ToString();
						objEvt.EventTitle = dr.GetString(1);
						objEvt.CalendarId = dr.GetInt64 (2).ToString();
						objEvt.CalendarName = dr.GetString(3);
						objEvt.StartDate = dr.GetDateTime (4);
						objEvt.Location = dr.GetString(5);
						objEvt.EventType=dr.GetString(6) ;
						objEvt.EventStatus= dr.GetString(7);
						objEvt.ShareStatus = dr.GetString(8);
						objEvt.CommentCount = dr.GetInt32(9).ToString();
						

						ObjEvtDataColl.Add(objEvt);			
					}
					dr.Close();
					dr=null;
				}
				catch(Exception)
				{
					return false;	
				}
			    finally
				{
					conn.Close();
					conn=null;
				}
			

			return true;
		}
		#endregion<GetAllEventsWithId>
	
		#region <GetAllEvents>
		/// <summary>
		/// Uses the same ten-column mapping as GetAllEventsWithId but sends no user parameter,
		/// calling spEventManagement;8 with only the mode and the current time.
		/// </summary>
		public bool GetAllEvents(string mode,ref EventDataCollection ObjEvtDataColl)
		{
			
			SqlParameter[] arParms=new SqlParameter[2];
			

			arParms[0] = new SqlParameter("@Mode",SqlDbType.NVarChar,10);
			arParms[0].Value = mode;

			arParms[1] = new SqlParameter("@CurrDate",SqlDbType.DateTime);
			arParms[1].Value = DateTime.Now ;
			


			//Create connection object
			SqlConnection conn=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			    try
				{
					conn.Open();
					SqlDataReader dr = SqlHelper.ExecuteReader(conn,CommandType.StoredProcedure , "spEventManagement;8",arParms);
					EventData objEvt;
					while(dr.Read())
					{		
						objEvt=new EventData ();
						objEvt.EventId = dr.GetInt64 (0).ToString();
						objEvt.EventTitle = dr.GetString(1);
						objEvt.CalendarId = dr.GetInt64 (2).ToString();
						objEvt.CalendarName = dr.GetString(3);
						objEvt.StartDate = dr.GetDateTime (4);
						objEvt.Location = dr.GetString(5);
						objEvt.EventType=dr.GetString(6) ;
						objEvt.EventStatus= dr.GetString(7);
						objEvt.ShareStatus = dr.GetString(8);
						objEvt.CommentCount = dr.GetInt32(9).ToString();
						

						ObjEvtDataColl.Add(objEvt);			
					}
					dr.Close();
					dr=null;
				}
				catch(Exception)
				{
					return false;	
				}
			    finally
				{
					conn.Close();
					conn=null;
				}
			

			return true;
		}
		#endregion<GetAllEvents>
	
		#region <GetEventsWithCalendarId>
		/// <summary>
		/// This result has no calendar name, so from column 3 onward each position is one lower
		/// than in GetAllEventsWithId, and CalendarName stays unset on every item.
		/// </summary>
		public bool GetAllEventsWithCalendarId(string userId ,string calendarId,ref EventDataCollection ObjEvtDataColl)
		{
			
			SqlParameter[] arParms=new SqlParameter[2];
			
			arParms[0] = new SqlParameter("@UserId",SqlDbType.BigInt);
			arParms[0].Value = userId;

			arParms[1] = new SqlParameter("@CalendarId",SqlDbType.BigInt);
			arParms[1].Value = calendarId;
		

			//Create connection object
			SqlConnection conn=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			    try
				{
					conn.Open();
					SqlDataReader dr = SqlHelper.ExecuteReader(conn,CommandType.StoredProcedure , "spEventManagement;6",arParms);
					EventData objEvt;
					while(dr.Read())
					{		
						objEvt=new EventData ();
						objEvt.EventId = dr.GetInt64 (0).ToString();
						objEvt.EventTitle = dr.GetString(1);
						objEvt.CalendarId = dr.GetInt64 (2).ToString();
						objEvt.StartDate = dr.GetDateTime (3);
						objEvt.Location = dr.GetString(4);
						objEvt.EventType=dr.GetString(5) ;
						objEvt.EventStatus= dr.GetString(6);
						objEvt.ShareStatus = dr.GetString(7);
						objEvt.CommentCount = dr.GetInt32(8).ToString();
						

						ObjEvtDataColl.Add(objEvt);			
					}
					dr.Close();
					dr=null;
				}
				catch(Exception)
				{
					return false;	
				}
			    finally
				{
					conn.Close();
					conn=null;
				}
			

			return true;
		}
		#endregion<GetEventsWithCalendarId>


		#region <GetAllCategory>
		/// <summary>
		/// Appends id and name pairs for one user's categories to the caller's collection, with the
		/// same append-on-failure and null-collection behaviour as the event list methods.
		/// </summary>
		public bool GetAllCategory(string userId,ref CategoryDataCollection ObjCtgDataColl)
		{
				
			SqlParameter[] arParms=new SqlParameter[1];
			
			arParms[0] = new SqlParameter("@UserId",SqlDbType.BigInt);
			arParms[0].Value=userId;
					

			//Create connection object
			SqlConnection conn=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			    try
				{
					conn.Open();
					SqlDataReader dr = SqlHelper.ExecuteReader(conn,CommandType.StoredProcedure , "spCategoryManagement;1",arParms);
					CategoryData objCtg;
					while(dr.Read())
					{		
						objCtg=new CategoryData();
						objCtg.CategoryId=dr.GetInt64(0).ToString() ;
						objCtg.CategoryName =dr.GetString (1);
											

						ObjCtgDataColl.Add(objCtg);			
					}
					dr.Close();
					dr=null;
				}
				catch(Exception)
				{
					return false;	
				}
			    finally
				{
					conn.Close();
					conn=null;
				}
			

			return true;
		}
		#endregion<GetAllCategory>

		#region <GetEventsForExport>		
		/// <summary>
		/// Both dates arrive as strings and are parsed before the try, so an unparsable fromDate or
		/// toDate throws FormatException to the caller instead of returning false; a null string
		/// parses to DateTime.MinValue.
		/// </summary>
		public bool GetEventsForExport(string userId ,string calendarId,string fromDate,string toDate ,ref EventDataCollection ObjEvtDataColl)
		{
			
			SqlParameter[] arParms=new SqlParameter[4];
			
			arParms[0] = new SqlParameter("@UserId",SqlDbType.BigInt);
			arParms[0].Value = userId;

			arParms[1] = new SqlParameter("@CalendarId",SqlDbType.BigInt);
			arParms[1].Value = calendarId;

			arParms[2] = new SqlParameter("@FirstDate",SqlDbType.DateTime);
			arParms[2].Value = Convert.ToDateTime(fromDate);

			arParms[3] = new SqlParameter("@LastDate",SqlDbType.DateTime);
			// Adding one day moves the upper bound to the start of the day after toDate. A toDate
			// with no time part thus becomes midnight of the next day, and all of the named day
			// lies below it.
			arParms[3].Value = ( Convert.ToDateTime(toDate)).AddDays(1);
			
			//Create connection object
			SqlConnection conn=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConString"]);
			SqlDataReader dr;			
		    try
			{
				conn.Open();
				dr= SqlHelper.ExecuteReader(conn,CommandType.StoredProcedure , "spEventManagement;10",arParms);
				EventData objEvt;
				while(dr.Read())
				{		
					objEvt=new EventData();
					// Export rows start with the title and carry no event id, status, share status
					// or category, so those fields stay as the EventData constructor leaves them.
					objEvt.EventTitle =dr.GetString (0);
					objEvt.StartDate = dr.GetDateTime (1);
					objEvt.EndDate = dr.GetDateTime (2);
					objEvt.EventType=dr.GetString(3) ;
					objEvt.Description = dr.GetString(4);
					objEvt.Location = dr.GetString(5) ;
					objEvt.ReminderMode = dr.GetString(6) ;
					objEvt.RecurringMode = dr.GetString(7);
					ObjEvtDataColl.Add(objEvt);			
				}
				dr.Close();
				dr=null;
			}
			catch(Exception)
			{
				return false;
			}
			finally
			{
				conn.Close();
				conn=null;
			}
			

			// True covers both an empty result and a filled one; only an exception after the
			// parameters are built gives false.
			return true;
		}
		#endregion<GetEventsForExport>

		#endregion <Methods>
	}
}
