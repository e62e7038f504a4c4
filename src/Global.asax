<%@ Application Inherits="Synoro.MvcApplication" Language="C#" %>
