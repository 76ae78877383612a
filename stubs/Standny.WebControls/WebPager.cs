// Stand-in for the third-party pager control Standny.WebControls.WebPager: own code with
// the members the site calls (PageSize, CurrentPageIndex, RecordCount, PageChanged) and
// page links that post back.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Standny.WebControls
{
    public class WebPager : WebControl, IPostBackEventHandler
    {
        public class PageChangedEventArgs : EventArgs
        {
            public int NewPageIndex { get; private set; }

            public PageChangedEventArgs(int newPageIndex)
            {
                NewPageIndex = newPageIndex;
            }
        }

        public delegate void PageChangedEventHandler(object src, PageChangedEventArgs e);

        public event PageChangedEventHandler PageChanged;

        public int PageSize
        {
            get { object v = ViewState["PageSize"]; return v == null ? 10 : (int)v; }
            set { ViewState["PageSize"] = value; }
        }

        /// <summary>The page shown, counted from 1.</summary>
        public int CurrentPageIndex
        {
            get { object v = ViewState["CurrentPageIndex"]; return v == null ? 1 : (int)v; }
            set { ViewState["CurrentPageIndex"] = value; }
        }

        public int RecordCount
        {
            get { object v = ViewState["RecordCount"]; return v == null ? 0 : (int)v; }
            set { ViewState["RecordCount"] = value; }
        }

        private int PageCount
        {
            get { return Math.Max(1, (RecordCount + PageSize - 1) / PageSize); }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            int page;
            if (int.TryParse(eventArgument, out page) && page >= 1 && page <= PageCount && PageChanged != null)
            {
                PageChanged(this, new PageChangedEventArgs(page));
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("共" + RecordCount + "条 第" + CurrentPageIndex + "/" + PageCount + "页 ");
            for (int page = 1; page <= PageCount; page++)
            {
                if (page == CurrentPageIndex)
                {
                    writer.Write("<b>" + page + "</b> ");
                }
                else
                {
                    writer.Write("<a href=\"" + Page.ClientScript.GetPostBackClientHyperlink(this, page.ToString()) + "\">" + page + "</a> ");
                }
            }
        }
    }
}
