/*
 * Converts a ZDateTime to a DateTime of Unspecified kind by copying year through second;
 * milliseconds come out as zero and no time-zone conversion is applied.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CargoWise.Types;

namespace Enterprise.LocalTransport.Mobile.WebService
{
    /// <summary>
    /// Summary description for DateTimeExtension.
    /// </summary>
    public static class DateTimeExtension
    {
        public static DateTime ToUnspecifiedDateTime(this ZDateTime dateTime)
        {
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, DateTimeKind.Unspecified);
        }
    }
}
