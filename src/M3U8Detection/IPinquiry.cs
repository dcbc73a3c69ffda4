/*
 * Finds the region of an IP address or of a URL's host by querying a web service over HTTP and
 * extracting the location field from the reply. The constructor probes the service once and
 * expects HTTP 200; if that fails, every lookup returns "查询失败". A host name is first resolved
 * through DNS, and its first address is used. Results are cached in two parallel lists, where
 * index i of one matches index i of the other, so repeated addresses skip the web request. Any
 * exception gives "错误".
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace M3U8Detection
{
    public class IPinquiry
   {
       /// <summary>
       /// Set once by the constructor's probe and never changed afterwards.
       /// </summary>
       private bool isEffective;
        /// <summary>
        /// Parallel to `TerritorialityText`: entries are always added in pairs, so a shared index
        /// links an address to its region.
        /// </summary>
        private List<string> ipText = new List<string>();
        private List<string> TerritorialityText = new List<string>();

       public IPinquiry()
       {
           ipText = new List<string>();
           TerritorialityText = new List<string>();
           try
           {
               if (HTTP.TestWebPage("https://sp0.baidu.com/8aQDcjqpAAV3otqbppnN2DJv/api.php", 900) == 200)
               {
                   isEffective = true;
               } 
           }
           catch
           {
               isEffective = false;
           }
         }

       public string inquiry(string IpTxt)
       {
            if (!isEffective)
            {
                return "查询失败";
            }
            try
            {
                string Ip = string.Empty;
                if (IsLegalIp(ref IpTxt)) //直接IP   
                {
                    Ip = IpTxt;

                    //判断Ip是否存在
                    if (ipText.IndexOf(IpTxt) > -1)
                    {
                        return TerritorialityText[ipText.IndexOf(IpTxt)];
                    }

                    string TxtIpText =HTTP.GetHttp("https://sp0.baidu.com/8aQDcjqpAAV3otqbppnN2DJv/api.php?query=" + IpTxt + "&co=&resource_id=6006&t=1545617871627&ie=utf8&oe=gbk&cb=op_aladdin_callback&format=json&tn=baidu&cb=jQuery110208513878852056163_1545617850636&_=1545617850638", "GET");                   
                    // Takes the text between `location":"` and `","titlecont` in the reply; if it
                    // is missing, the result is "错误".
                    IpTxt = RegexGetTxt("location\":\"(.+?)\",\"titlecont", TxtIpText);
                }
                else
                {
                    IpTxt = RegexGetTxt("://(.+?)(:|/)", IpTxt);

                    if (!IpTxt.Equals("错误"))
                    {
                        //通过DNS获得IP地址
                        IPHostEntry OutIp = Dns.GetHostEntry(IpTxt);

                        //定义获取到的IP端口类型
                        IPEndPoint ipe = new IPEndPoint(OutIp.AddressList[0], 0);

                        //判断Ip是否存在
                        if (ipText.IndexOf(ipe.Address.ToString()) > -1)
                        {
                            // The cache is keyed by the resolved address, so two host names that
                            // resolve to the same address share one entry.
                            return TerritorialityText[ipText.IndexOf(ipe.Address.ToString())];
                        }

                        string TxtGetWeb = HTTP.GetHttp("https://sp0.baidu.com/8aQDcjqpAAV3otqbppnN2DJv/api.php?query=" + ipe.Address.ToString() + "&co=&resource_id=6006&t=1545617871627&ie=utf8&oe=gbk&cb=op_aladdin_callback&format=json&tn=baidu&cb=jQuery110208513878852056163_1545617850636&_=1545617850638", "GET");
                        IpTxt =RegexGetTxt("location\":\"(.+?)\",\"titlecont", TxtGetWeb);

                        Ip = ipe.Address.ToString();
                    }
                }
                // Only successful lookups are cached, so a failed address is queried again on the
                // next call.
                if (!IpTxt.Equals("错误"))
                {
                    ipText.Add(Ip);
                    TerritorialityText.Add(IpTxt);
                }
                return IpTxt;
            }
            catch
            {
                return "错误";
            }
        }

       /// <summary>
       /// Returns group 1 of the match at position `Index`, or "错误" when there are `Index` or fewer
       /// matches or when the pattern throws.
       /// </summary>
       private string RegexGetTxt(string pattern, string Txt, int Index = 0)
       {
           try
           {
               Regex r = new Regex(pattern,  RegexOptions.Compiled);
               MatchCollection mc = r.Matches(Txt);
               if (mc.Count > Index)
               {
                   Txt = mc[Index].Groups[1].Value;
               }
             return  mc.Count > Index ? Txt : "错误";
           }
           catch
           {
               return "错误";
           }
       }



       private bool IsLegalIp(ref string IpTxt)
       {
           try
           {
               Regex r = new Regex(@"\d+\.\d+\.\d+\.\d+", RegexOptions.Compiled);
               Match m =  r.Match(IpTxt);

               if (m.Value.Length > 3)
               {
                   IpTxt = m.Value;
               }
               return m.Value.Length > 3;
           }
           catch
           {
               return false;
           }
       }
    }
}
