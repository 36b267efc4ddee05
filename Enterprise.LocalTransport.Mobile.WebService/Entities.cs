/*
 * Response types for the web service, each deriving from WebServiceResponse and adding one
 * payload; three of them set that payload in their constructor to an empty object, list or string,
 * so a newly built response starts with no null payload.
 */
using System;
using System.Collections.Generic;

namespace Enterprise.LocalTransport.Mobile.WebService
{
  public class CompanyInfoResponse : WebServiceResponse
  {
    public CompanyInfoResponse()
    {
      this.Info = new CompanyInfo();
    }

    public CompanyInfo Info { get; set; }
  }

  public class DateTimeOffsetRespsonse : WebServiceResponse
  {
    public DateTimeOffset DataTimeOffsetField { get; set; }
  }

  public class WebLegListRespsonse : WebServiceResponse
  {
    public WebLegListRespsonse()
    {
      this.WebLegList = new List<WebLeg>();
    }
    public List<WebLeg> WebLegList { get; set; }
  }

  public class StringRespsonse : WebServiceResponse
  {
    public StringRespsonse()
    {
      this.StringField = "";
    }
    public string StringField { get; set; }
  }
}
