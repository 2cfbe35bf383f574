<%@ Application Inherits="ZalvoVia.MVC.Host.MvcApplication" Language="C#" %>
