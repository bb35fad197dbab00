<%@ Application Inherits="OnlineShoppingWebsite.MvcApplication" Language="C#" %>
