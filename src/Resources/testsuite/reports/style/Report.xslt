<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="/TestResult">
    <html>
      <head><title>Test report: <xsl:value-of select="@TestScriptName" /></title></head>
      <body>
        <h2>Test script <xsl:value-of select="@TestScriptName" />, <xsl:value-of select="@Date" /></h2>
        <p>
          Machine: <xsl:value-of select="Environment/MachineName" /><br />
          OS: <xsl:value-of select="Environment/OS" /><br />
          Processor: <xsl:value-of select="Environment/Processor" /><br />
          RAM: <xsl:value-of select="Environment/RAM" />
        </p>
        <table border="1">
          <tr><th>ID</th><th>Case</th><th>Result</th><th>Time</th><th>Comment</th></tr>
          <xsl:for-each select="TestCase">
            <tr>
              <td><xsl:value-of select="@ID" /></td>
              <td><xsl:value-of select="@Case" /></td>
              <td><xsl:value-of select="@Result" /></td>
              <td><xsl:value-of select="@Time" /></td>
              <td><xsl:value-of select="@Comment" /></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
